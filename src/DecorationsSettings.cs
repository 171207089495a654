/*
 * Sets two crown intervals, both in seconds as the field names say.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Decorations")]
public class DecorationsSettings : GymWorld.Settings
{
    public float SecondsBetweenCrownsGathering = 30f;
    public float SecondsBetweenCrownsShows = 300f;
}
