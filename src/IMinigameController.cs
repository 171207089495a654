/// <summary>
/// Starts a minigame for a competition and supplies its input module settings.
/// </summary>
public interface IMinigameController
{
    void StartMinigame(Competition competition);
    InputReceiverSettings GetInputModules();
}
