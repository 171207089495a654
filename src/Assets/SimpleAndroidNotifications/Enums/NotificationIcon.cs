/*
 * Twenty notification icon choices, numbered from Bell at 0 to Wrench at 19 in declaration order.
 * Any integer conversion of these values depends on that order.
 */
namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationIcon
    {
        Bell,
        Biohazard,
        Clock,
        Cloud,
        Coin,
        Crown,
        Diamond,
        Dollar,
        Event,
        Gear,
        Heart,
        Message,
        Power,
        Return,
        Save,
        Search,
        Skull,
        Star,
        Sync,
        Wrench
    }
}
