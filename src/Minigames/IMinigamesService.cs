/*
 * Starts a minigame for a named regular and a competition, and is told when it ends.
 */
namespace Minigames
{
    public interface IMinigamesService : IService
    {
        void StartMinigame(string regularName, Competition competition);
        void OnMinigameEnd();
    }
}
