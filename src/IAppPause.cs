/// <summary>
/// Receives application pause state changes through a single boolean flag.
/// </summary>
public interface IAppPause
{
    void OnAppPause(bool pause);
}
