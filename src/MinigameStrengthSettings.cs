/*
 * Adds the strength minigame's timing, pointer speed and zone points to the shared minigame
 * fields.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Minigame_Strength", menuName = "Settings/MinigameStrength")]
public class MinigameStrengthSettings : MinigameSettings
{
    /// <summary>
    /// PointsRedZone has no default, so it is 0 until set in the asset.
    /// </summary>
    public int PointsRedZone;

    [Header("Strength")]
    public int StopAttempts = 3;

    public float WaitTimeAtStart = 5f;
    public float InitPointerSpeed = 200;
    public float PreparationAnimationDuration = 3;
    public float FinishUpAnimationDuration = 5;

    [Range(0f, 1f)] public float SpeedIncreasePerGame = 0.25f;

    public int PointsGreenZone = 10;
    public int PointsYellowZone = 5;
}
