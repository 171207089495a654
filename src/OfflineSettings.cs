/*
 * Holds offline progress values; MaxSecondsOfOfflineIncome defaults to 86400 seconds, which is one
 * day.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "Offline", menuName = "Settings/Offline")]
public class OfflineSettings : GymWorld.Settings
{
    public int MinutesOfflineChunk = 10;
    public int NextLevelTotalExperienceDivider = 2000;
    public double MaxSecondsOfOfflineIncome = 86400f;
}
