/// <summary>
/// Schedules the OS notifications while the app is in the background or closed.
/// </summary>
public interface ILocalNotificationService : IService, IInitializable, IAppPause, IAppQuit
{
}
