/*
 * Zooms the main orthographic camera with a two-finger pinch and keeps a 3D UI camera's size in
 * step. Each move compares the pointer distance with the previous one, scales the difference by
 * the Android zoom speed and clamps the size between MinViewSize and MaxViewSize.
 */
using UnityEngine;

public class ZoomInputModule : IPinchable, IInputModule
{
    private readonly Camera _camera;
    private readonly Camera _ui3dCamera;
    private float _initDist;
    private readonly float _androidScrollSpeed;
    private readonly float _minSize;
    private readonly float _maxSize;

    public ZoomInputModule()
    {
        _camera = Camera.main;
        // The first child's Camera, if it has one, becomes the 3D UI camera; GetChild(0) needs the
        // main camera to have at least one child.
        var uiChild = _camera.transform.GetChild(0);
        if (uiChild != null)
        {
            _ui3dCamera = uiChild.GetComponent<Camera>();
        }

        var inputSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<InputSettings>();
        _minSize = inputSettings.MinViewSize;
        _maxSize = inputSettings.MaxViewSize;
        _androidScrollSpeed = inputSettings.AndroidZoomSpeed;
    }

    public InputModulePriority Priority => InputModulePriority.CameraZoom;
    
    public GameObject GetGameObject()
    {
        return _camera.gameObject;
    }

    public void OnPinchBegin(Vector2 mousePos1, Vector2 mousePos2)
    {
        _initDist = (mousePos1 - (Vector2) mousePos2).magnitude;
    }

    public void OnPinchMove(Vector2 mousePos1, Vector2 mousePos2)
    {
        var newSize = _camera.orthographicSize;
        var dist = (mousePos1 - (Vector2) mousePos2).magnitude;
        // Spreading the fingers gives a negative change and a smaller size. Example: a distance
        // going from 200 to 220 at speed 0.05 gives -1, so size 5 becomes 4, never going below the
        // minimum.
        var change = _initDist - dist;
        change *= _androidScrollSpeed;
        // A size already at or past a bound in the direction of the change is left unchanged.
        if (change < 0 && newSize > _minSize)
        {
            newSize += change;
            if (newSize < _minSize)
            {
                newSize = _minSize;
            }
        }
        else if (change > 0 && newSize < _maxSize)
        {
            newSize += change;
            if (newSize > _maxSize)
            {
                newSize = _maxSize;
            }
        }

        // Storing the current distance makes each move apply only its own increment.
        _initDist = dist;
        _camera.orthographicSize = newSize;
        if (_ui3dCamera != null)
        {
            _ui3dCamera.orthographicSize = newSize;
        }
    }

    public void OnPinchEnd()
    {
    }
}
