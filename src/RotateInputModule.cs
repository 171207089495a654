/*
 * Turns the main camera's parent around the world Y axis with a two-finger twist, then snaps it to
 * a fixed step when the twist ends. Each move measures how far the first pointer turned around the
 * midpoint of both pointers and applies that turn at once. OnPinchEnd tweens either to a snapped
 * angle or, when the twist never passed the threshold, back to the last target. Subscribers to
 * OnRotated get the new angle only when a tween finishes on a target that differs from the
 * previous one.
 */
using DG.Tweening;
using UnityEngine;
using UniRx;

public class RotateInputModule : IPinchable, IInputModule
{
    private Tween _doRotation;
    private readonly Transform _cameraParent;
    private readonly GameObject _camera;
    private readonly InputSettings _inputSettings;
    private readonly Subject<float> _onRotatedSubject;

    private Vector2 _pointerInitPos;
    private float _lastDir;
    private float _lastTargetDegrees;
    private bool _shouldTween;
    private float _angleAccumulator;

    public RotateInputModule()
    {
        var cam = Camera.main;
        _camera = cam.gameObject;
        _cameraParent = cam.transform.parent;
        // The starting target is the current heading, so a first twist that stays under the
        // threshold snaps back to it.
        _lastTargetDegrees = _cameraParent.eulerAngles.y;

        _inputSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<InputSettings>();
        _onRotatedSubject = new Subject<float>();
    }

    public IObservable<float> OnRotated()
    {
        return _onRotatedSubject;
    }

    public InputModulePriority Priority => InputModulePriority.CameraRotate;
    
    public GameObject GetGameObject()
    {
        return _camera;
    }

    public void OnPinchBegin(Vector2 mousePos1, Vector2 mousePos2)
    {
        if (_doRotation != null)
        {
            // A twist that begins during a tween stops that tween so the two don't both write the
            // rotation.
            _doRotation.Kill();
            _doRotation = null;
        }

        _angleAccumulator = 0;
        _shouldTween = false;
        // This is pointer 1 relative to the midpoint. Each move compares against this vector and
        // then replaces it, so every move applies only its own increment.
        _pointerInitPos = mousePos1 - (mousePos1 + mousePos2) / 2.0f;
    }

    public void OnPinchMove(Vector2 mousePos1, Vector2 mousePos2)
    {
        var newMousePos = mousePos1 - (mousePos1 + mousePos2) / 2.0f;
        DoRotation(newMousePos);
    }

    public void OnPinchEnd()
    {
        var targetDegrees = _lastTargetDegrees;
        if (_shouldTween)
        {
            targetDegrees = CalculateTarget();
        }

        // SetUpdate(true) makes the 0.4-second tween ignore Time.timeScale, so it still runs while
        // the game is paused.
        _doRotation = _cameraParent
            .DORotate(new Vector3(0, targetDegrees, 0), 0.4f, RotateMode.Fast)
            .SetUpdate(true)
            .OnComplete(() =>
            {
                if (!Mathf.Approximately(_lastTargetDegrees, targetDegrees))
                {
                    _onRotatedSubject.OnNext(targetDegrees);
                    Singleton<ServiceLocator>.Instance
                        .GetService<IAnalyticsService>().TrackCameraRotate();
                }

                _lastTargetDegrees = targetDegrees;
            });
    }

    private void DoRotation(Vector2 newMousePos)
    {
        var angle = Vector2.Angle(_pointerInitPos, newMousePos);
        // This is the sign of the 2D cross product: +1 when the pointer turned counter-clockwise
        // from the previous vector, else -1. Vector2.Angle alone gives 0–180 degrees with no
        // direction.
        _lastDir = _pointerInitPos.x * newMousePos.y - _pointerInitPos.y * newMousePos.x > 0 ? 1 : -1;
        angle *= _lastDir;

        if (!_shouldTween)
        {
            // After the threshold is passed the accumulator stops growing, but the rotation below
            // is still applied on every move.
            _angleAccumulator += angle;
            if (Mathf.Abs(_angleAccumulator) > _inputSettings.InitialDegreeThreshold)
            {
                _shouldTween = true;
            }
        }

        _cameraParent.eulerAngles += new Vector3(0, angle, 0);
        _pointerInitPos = newMousePos;
    }

    /// <summary>
    /// Example with integer settings SnapDegrees 90 and SnapAllowedOffset 10: a heading of 95 is
    /// close to 90 and returns 90, and 175 returns 180. A heading of 130 returns 180 if the last
    /// move turned positively, else 90. The (int) cast drops the fraction before the modulo.
    /// </summary>
    private float CalculateTarget()
    {
        var snapDeg = _inputSettings.SnapDegrees;
        var mod360 = (int) _cameraParent.eulerAngles.y % 360;
        if (mod360 < 0)
        {
            mod360 += 360;
        }

        var deg = mod360 % snapDeg;
        var baseDeg = (mod360 / snapDeg) * snapDeg;
        if (deg < _inputSettings.SnapAllowedOffset)
        {
            return baseDeg;
        }

        if (deg > (snapDeg - _inputSettings.SnapAllowedOffset))
        {
            return baseDeg + snapDeg;
        }

        if (_lastDir > 0)
        {
            return baseDeg + snapDeg;
        }

        return baseDeg;
    }
}
