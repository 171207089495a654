/*
 * Holds input thresholds for dragging, zoom limits and speeds (separate for Windows and Android),
 * and rotation snapping.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Input", menuName = "Settings/Input")]
public class InputSettings : GymWorld.Settings
{
    [Header("Drag")]
    public float MinDistDraggableObject = 0.5f;
    public float MinDistCamDrag = 0.5f;
    public float MinDistJewelDrag = 0.1f;

    /// <summary>
    /// The tooltips show that a smaller view size means closer, so MinViewSize is the zoomed-in
    /// limit and MaxViewSize the zoomed-out one.
    /// </summary>
    [Header("Zoom")]
    [Tooltip("Going Closer")]
    public float MinViewSize = 3;
    
    [Tooltip("Going Further")]
    public float MaxViewSize = 6;
    public float WindowsZoomSpeed = 3.5f;
    public float AndroidZoomSpeed = 0.005f;
    public float AndroidSlopeDeviation = 0.5f;
    
    [Header("Rotation")]
    public int SnapDegrees = 90;
    public int SnapAllowedOffset = 10;
    [Tooltip("Must be equal or bigger than SnapAllowedOffset")]
    public int InitialDegreeThreshold = 20;
}
