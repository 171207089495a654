/*
 * Sets the lead time, in minutes, for staff expiration notices; the default is four hours.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "LocalNotifications", menuName = "Settings/LocalNotifications")]
public class LocalNotificationsSettings : GymWorld.Settings
{
    public int NotifyMinutesBeforeStaffExpiration = 4 * 60;
}
