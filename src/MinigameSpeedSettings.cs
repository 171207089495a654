/*
 * Adds the speed minigame's borders, animation timing, line movement and floaty speeds to the
 * shared minigame fields.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Minigame_Speed", menuName = "Settings/MinigameSpeed")]
public class MinigameSpeedSettings : MinigameSettings
{
    [Space(10)]
    public Vector4 GameBordersLRUD;
    public Vector4 BorderOffsetForFloaties;

    [Space(10)] 
    public float PreparationAnimationDuration;
    public float FinishUpAnimationDuration;

    [Header("Speed")]
    public int PointsPerHit = 5;
    public float LineTravelTime = 15f;
    public float SecondLineDelay = 2f;
    public float LineBaseSpeed = 0.01f;
    public float LineSpeedDeviation = 0.5f;
    public float MinSegmentDistance = 0.3f;
    
    /// <summary>
    /// Range keeps both floaty speeds between 0.01 and 1 in the inspector.
    /// </summary>
    [Space(10)]
    [Range(0.01f, 1f)]
    public float FloatyRegularSpeed = 0.03f;
    [Range(0.01f, 1f)]
    public float FloatyBlastSpeed = 0.1f;
    public float FloatyBlastDistanceFromCurrentPosition = 1;

    /// <summary>
    /// Per the tooltips, Min is inclusive and Max is exclusive, so the defaults allow 10 to 15
    /// direction changes.
    /// </summary>
    [Tooltip("Inclusive")]
    public int MinLineDirectionChanges = 10;

    [Tooltip("Exclusive")]
    public int MaxLineDirectionChanges = 16;
}
