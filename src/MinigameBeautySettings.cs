/*
 * Adds the beauty minigame's grid size, drag attempts, animation values and score table to the
 * shared minigame fields.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Minigame_Beauty", menuName = "Settings/MinigameBeauty")]
public class MinigameBeautySettings : MinigameSettings
{
    [Header("Beauty")] 
    public int DragAttempts = 3;
    public int GridSizeX = 5;
    public int GridSizeY = 5;
    public int GoalSequenceLength = 4;
    public float FinishUpAnimationDuration = 5;
    public float FallAnimationSpeed = 2;
    public float DraggableJewelsOffsetFromCenter = 3.5f;

    /// <summary>
    /// The point values rise with the suffix number: 2, 5 and 10 at the defaults.
    /// </summary>
    [Header("Points")]
    public int Score3 = 2;
    public int Score4 = 5;
    public int Score5 = 10;
}
