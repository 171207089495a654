/*
 * Moves the main camera's parent to keep a world position at a chosen screen point. Track stores
 * an object and a focus point, and TickUnscaled eases the holder toward it every unscaled tick
 * until StopTracking clears the object. FocusOn stops tracking and tweens the holder to the focus
 * position, with an optional zoom and a completion callback. Both paths use
 * CalculateCameraTranslate, which finds the world offset between the target and the ground point
 * under a screen position.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CameraTrackingService : ICameraTrackingService, ITickableUnscaled, IInitializable, IService
{
    public class FocusDetails
    {
        public bool shouldZoomOut;
        public Vector2 screenPos;
        public Action execute;
    }

    private GameObject _trackedObject;

    private Camera _camera;
    private Transform _cameraHolder;

    private Vector2 _middleOfScreen;
    private Vector2 _selectionPointOnScreen;
    private Vector2 _screenFocusPoint;

    private Tween _focusOnTween;

    private const float CAMERA_SPEED = 5f;

    public CameraTrackingService()
    {
    }
    
    #region ICameraTrackingService members

    public void Init()
    {
        float heightFactor = UIPositioner.HeightFactor;

        _camera = Camera.main;
        _cameraHolder = _camera.transform.parent;
        _middleOfScreen = new Vector2(Screen.width / 2, Screen.height / 2);
        // The selection focus point sits left of centre, scaled by the UI height factor, at half
        // the screen height.
        _selectionPointOnScreen = new Vector2(heightFactor * 387, Screen.height / 2);
    }

    public void StopTracking()
    {
        _trackedObject = null;
    }

    public void FocusOn(Vector3 target, FocusDetails focusDetails = null)
    {
        this.StopTracking();

        float originalOrthographicSize = _camera.orthographicSize;
        // The offset is computed at the final orthographic size of 6, because the world point
        // under a screen position depends on that size. The size is restored right after, so the
        // real zoom is only changed by the tween below.
        _camera.orthographicSize = 6f;
        Vector3 cameraTranslate = CalculateCameraTranslate(target, 
            focusDetails == null ? _middleOfScreen : focusDetails.screenPos);

        // Clamped so the final camera position stays within the gym bounds.
        Vector3 finalPosition = BaseExtensions.ClampWithinGymBounds(_camera, _cameraHolder.position + cameraTranslate);

        _camera.orthographicSize = originalOrthographicSize;

        if (focusDetails != null && focusDetails.shouldZoomOut)
        {
            // The first child of the main camera is taken as a second camera, so that both zoom
            // together.
            Camera _camera3dUi = _camera.transform.GetChild(0).GetComponent<Camera>();

            // Tweens both cameras to size 6 over 0.3 seconds. SetUpdate(true) makes the tween run
            // on unscaled time, so it still runs while timeScale is 0.
            DOTween.To(() => _camera.orthographicSize, (x) =>
            {
                _camera.orthographicSize = x;
                _camera3dUi.orthographicSize = x;
            }, 6f, 0.3f).SetUpdate(true);
        }

        if (_focusOnTween != null)
            _focusOnTween.Kill();

        _focusOnTween = _cameraHolder.DOMove(finalPosition, 0.4f).SetUpdate(true).OnComplete(() =>
        {
            // The callback runs only when the move finishes. A move killed by a later FocusOn
            // never calls it.
            if (focusDetails != null && focusDetails.execute != null)
                focusDetails.execute();
        });
    }

    public void Track(GameObject target, bool isCentered)
    {
        _trackedObject = target;
        _screenFocusPoint = isCentered ? _middleOfScreen : _selectionPointOnScreen;
    }
    
    #endregion
    
    #region ITickableUnscaled members

    public void TickUnscaled(float deltaTime)
    {
        if (_trackedObject == null)
            return;

        Vector3 cameraTranslate = CalculateCameraTranslate(_trackedObject.transform.position, _screenFocusPoint);
        // Moves a fraction of the remaining offset each tick. With a deltaTime of 0.02, that is
        // 10% per tick. Lerp clamps t at 1, so a long frame snaps the camera onto the target.
        _cameraHolder.position = Vector3.Lerp(_cameraHolder.position,
            _cameraHolder.position + cameraTranslate, CAMERA_SPEED * deltaTime);

    }

    #endregion

    #region CameraTrackerService members

    private Vector3 CalculateCameraTranslate(Vector3 position, Vector2 screenPoint)
    {
        float walkPlaneDist = 0;
        // A horizontal plane at the target's height, so the screen ray is compared with the target
        // on its own level.
        Plane walkPlane = new Plane(Vector3.up, position);
        Ray worldRay = _camera.ScreenPointToRay(screenPoint);

        if (walkPlane.Raycast(worldRay, out walkPlaneDist))
        {
            Vector3 customerWorldPosOnScreen = worldRay.GetPoint(walkPlaneDist);
            // Adding this difference to the holder shifts the view so that the target falls under
            // the screen point.
            Vector3 worldDiff = position - customerWorldPosOnScreen;

            return worldDiff;
        }

        // A ray that misses the plane gives no movement.
        return Vector3.zero;
    }

    #endregion
}
