/*
 * Configures the focus overlay: transparency, UI border size and screen position as fractions of
 * width and height.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Focuser", menuName = "Settings/Focuser")]
public class FocuserSettings : GymWorld.Settings
{
    /// <summary>
    /// FocusZoom is a const, so every asset shares the value 6 and the inspector cannot change it.
    /// </summary>
    [HideInInspector]
    public const float FocusZoom = 6f;
    [Range(0f, 1f)]
    public float Transparency = 0.5f;
    public Vector2 BorderForUIElements = new Vector2(10, 10);
    public float ScreenPosPercentOfWidth = 0.66f;
    public float ScreenPosPercentOfHeight = 0.5f;
    public float NextButtonAppearanceDelay = 1.0f;
}
