/*
 * Names every window type. The service gives each window a reactive open status, can open one
 * window while closing all the others or open and close one alone, and streams which window was
 * opened.
 */
using UniRx;

public enum WindowType
{
    /// <summary>
    /// None is the first member and so the default value of WindowType.
    /// </summary>
    None,
    Shop,
    Tournament,
    Headhunter,
    RegularShop,
    RegularSelect,
    RegularSelectButton,
    EntitySelect,
    EntityPlacer,
    RoomPlacer,
    Minigame,
    Settings,
    GemShop,
    AccountLogin,
    Ascension,
    PlayerTasks,
    IssueReporter,
    GymProfile,
    CharacterEditor
}

public interface IWindowService : IService
{
    ReactiveProperty<bool> GetWindowStatus( WindowType windowType );
    void OpenWindowAndCloseAllOthers( WindowType windowType );
    /// <summary>
    /// Unlike OpenWindowAndCloseAllOthers, this opens one window without touching the others.
    /// </summary>
    void OpenSpecificWindow( WindowType windowType );
    void CloseSpecificWindow( WindowType windowType );
    IObservable<WindowType> OnWindowOpened();
}
