/*
 * Three scheduling modes for a notification: inexact, exact, and exact while allowed during idle.
 */
namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle,
    }
}
