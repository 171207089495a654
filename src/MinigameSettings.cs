/*
 * Abstract base holding the texts and room offset shared by the minigame settings assets.
 */
using GymWorld;
using UnityEngine;

public abstract class MinigameSettings : GymWorld.Settings
{
    [Header("General")] 
    public string GameTitle;
    [TextArea(1, 5)]
    public string Instructions;
    public string Hint;

    [Header("Results")]
    public string ResultsTitle;
    [TextArea(1, 5)]
    public string ResultsContents;

    [Header("Room Creation Settings")]
    public Vector3 CompetitionRoomOffset;
    /// <summary>
    /// {0} is a format placeholder, so formatting it with 3 reads "3 TRIES LEFT".
    /// </summary>
    public string TriesLeft = "{0} TRIES LEFT";
}
