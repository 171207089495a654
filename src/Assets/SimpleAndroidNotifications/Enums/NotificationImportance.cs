/*
 * Notification importance levels with explicit values 0 to 5, plus Unspecified at -1000, outside
 * that range.
 */
namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5
    }
}
