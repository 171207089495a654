/// <summary>
/// Receives a single notification call when the application quits.
/// </summary>
public interface IAppQuit
{
    void OnAppQuit();
}
