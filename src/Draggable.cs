/*
 * Moves a transform across the horizontal plane in whole DragStep increments while a hold is
 * dragged, following the pointer's projection onto the y = 0 plane. OnHoldStarted records the
 * starting plane point and clears the remainder, and each OnHoldMoving adds the pointer's x and z
 * movement to an accumulator and moves by whole steps. The drag stream fires at hold start and
 * after each step. Start must run first, as it sets the camera, the plane and the drag target.
 */
using UniRx;
using UnityEngine;

public class Draggable : MonoBehaviour, IDraggable
{
    public float DragStep = 1f;

    public Transform DragTransform;

    private Camera _camera;
    private Vector3 _lastPlanePos;
    /// <summary>
    /// Movement not yet applied; after each move call its x and z parts are each smaller in size
    /// than DragStep.
    /// </summary>
    private Vector3 _dragAccumolator;
    private Plane _objectDragPlane;

    private InputSettings _inputSettings;

    public InputModulePriority Priority => InputModulePriority.ObjectDrag;

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    private Subject<Unit> _dragSubject;

    public IObservable<Unit> OnDrag()
    {
        return _dragSubject ?? (_dragSubject = new Subject<Unit>());
    }

    public bool OnHoldStarted(Vector2 mousePos)
    {
        _lastPlanePos = _camera.GetPointOnPlaneFromScreenPoint(_objectDragPlane, mousePos);
        _dragAccumolator = Vector3.zero;

        _dragSubject.OnNext(Unit.Default);

        return true;
    }

    public void OnHoldMoving(Vector2 mousePos)
    {
        var planePos = _camera.GetPointOnPlaneFromScreenPoint(_objectDragPlane, mousePos);
        var dif = planePos - _lastPlanePos;

        //2d accumulator on xz plane
        _dragAccumolator += new Vector3(dif.x, 0, dif.z);

        if (Mathf.Abs(_dragAccumolator.x) >= DragStep)
        {
            // The int cast truncates toward zero and keeps the sign: with DragStep 1, 2.4 moves 2
            // and leaves 0.4, and -1.7 moves -1 and leaves -0.7.
            var x = (int) (_dragAccumolator.x / DragStep);
            _dragAccumolator.x -= DragStep * x;
            DragTransform.position += new Vector3(x * DragStep, 0, 0);
            _dragSubject.OnNext(Unit.Default);
        }
        if (Mathf.Abs(_dragAccumolator.z) >= DragStep)
        {
            var z = (int) (_dragAccumolator.z / DragStep);
            _dragAccumolator.z -= DragStep * z;
            DragTransform.position += new Vector3(0, 0, z * DragStep);
            _dragSubject.OnNext(Unit.Default);
        }

        // Updated on every call so each difference covers only the movement since the previous
        // call.
        _lastPlanePos = planePos;
    }

    public bool OnHoldEnded()
    {
        return true;
    }

    public float GetMinDragDistance()
    {
        return _inputSettings.MinDistDraggableObject;
    }

    public DragDirections GetDragDirections()
    {
        return new DragDirections
        {
            x = true,
            y = false,
            z = true
        };
    }

    private void Start()
    {
        _camera = Camera.main;
        _objectDragPlane = new Plane(Vector3.up, Vector3.zero);

        if (DragTransform == null)
        {
            DragTransform = transform; // if we are dragin, we drag ourself
        }

        _inputSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<InputSettings>();
    }

    private void SetGameObjectLayer(int newLayer)
    {
        gameObject.layer = newLayer;
    }
}
