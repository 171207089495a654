/*
 * Speed minigame contract: the start button, started and playing queries, and floaty clicks that
 * carry two line flags.
 */
namespace Minigames
{
    public interface IMinigameSpeed
    {
        void OnStartButtonClicked();
        bool HasGameStarted();
        bool IsGamePlaying();
        void OnFloatyClick( FloatyClickModule floatyClickModule, bool line1Clicked, bool line2Clicked );
    }
}
