/*
 * Pans the camera by dragging across the ground. When a hold starts, the point under the pointer
 * on the horizontal plane y = 0 is recorded. Each move shifts the camera's parent by the change in
 * that point, optionally clamped to the gym bounds, and then samples the point again. The drag
 * directions allow only x and z movement, and the minimum drag distance comes from the input
 * settings.
 */
using UnityEngine;

public class CameraDragInputModule : IDraggable, IHoldPointerDown, IInputModule
{
    private Vector3 _lastPlanePos;
    private bool _withConstraints;
    
    private readonly Camera _camera;
    private readonly Transform _cameraParent;
    private readonly Plane _cameraDragPlane;
    private readonly InputSettings _inputSettings;

    public CameraDragInputModule(bool withConstraints = false)
    {
        _camera = Camera.main;
        _cameraParent = _camera.transform.parent;
        // A horizontal plane through the origin. Drag deltas are measured on it, so pointer motion
        // maps to world x and z.
        _cameraDragPlane = new Plane(Vector3.up, Vector3.zero);
        _withConstraints = withConstraints;
        _inputSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<InputSettings>();
    }

    #region IInputModule members

    public InputModulePriority Priority => InputModulePriority.CameraDrag;

    public GameObject GetGameObject()
    {
        return _camera.gameObject;
    }

    #endregion

    #region IHoldPointerDown members

    public bool OnHoldStarted(Vector2 mousePos)
    {
        _lastPlanePos = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, mousePos);
        return true;
    }

    #endregion

    #region IDraggable members

    public void OnHoldMoving(Vector2 mousePos)
    {
        Vector3 pointOnPlane = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, mousePos);
        Vector3 pointDif = pointOnPlane - _lastPlanePos;

        // The parent moves opposite to the pointer's ground motion, so the grabbed point stays
        // under the finger. Dragging the ground point 2 units toward +x moves the camera 2 units
        // toward −x. The y value is left unchanged.
        Vector3 targetPosition = _cameraParent.position - new Vector3(pointDif.x, 0, pointDif.z);
        if (_withConstraints)
        {
            targetPosition = _camera.ClampWithinGymBounds(targetPosition);
        }
        _cameraParent.position = targetPosition;

        // The pointer is sampled again after the move, because the camera has shifted and the same
        // screen point now maps to a new ground point. Keeping the old point would double-count
        // the motion on the next call.
        _lastPlanePos = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, mousePos);
    }

    public bool OnHoldEnded()
    {
        return true;
    }

    public float GetMinDragDistance()
    {
        return _inputSettings.MinDistCamDrag;
    }

    public DragDirections GetDragDirections()
    {
        return new DragDirections()
        {
            x = true,
            y = false,
            z = true
        };
    }
    #endregion
}
