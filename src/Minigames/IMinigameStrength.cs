/*
 * Strength minigame contract: start, pointer click, a started query and whether the player can
 * click.
 */
namespace Minigames
{
    public interface IMinigameStrength
    {
        void OnStartButtonClicked();
        void OnPointerClick();
        bool HasGameStarted();
        bool CanPlayerClick();
    }
}
