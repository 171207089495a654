using System;
using System.Collections.Generic;
using System.Linq;
using Tutorial;
using UnityEngine;

public class InputReceiver : IInputReceiver, ITickableUnscaled, ILateInitializable
{
    public bool DisablePhysicalInput { get; set; }
    private readonly InputReceiverSettings _defaultInputReceiverSettings;

    private readonly List<IClickable> _currentClickables;
    private readonly List<IClickable> _objectClickables;
    private readonly List<IHoldPointerStationary> _currentStationaryHolds;
    private readonly List<IDraggable> _currentMovingHolds;
    private Plane _cameraDragPlane;
    private Plane _defaultCameraDragPlane;
    private Camera _camera;

    private List<IClickable> _clickableNonObjects;
    
    private List<IHoldPointerStationary> _stationaryNonObjects;
    private List<IDraggable> _draggableNonObjects;
    private List<IPinchable> _pinchableNonObjects;

    private IHoldPointerStationary _chosenStationaryHold;
    private IDraggable _chosenMovingHold;
    private IFocusService _focusService;

    private bool _pointerDownStarted;
    private bool _holdStarted;
    private bool _pinchStarted;
    private bool _clickStarted;
    private bool _dragDistanceReached;
    private float _draggableDragDistance;
    private Vector3 _lastPlanePos;
    private Vector2 _initPointerPos;

    private bool _androidSecondTouchUsed;

    public InputReceiver(InputReceiverSettings inputReceiverSettings)
    {
        _camera = Camera.main;
        _defaultInputReceiverSettings = inputReceiverSettings;
        _currentClickables = new List<IClickable>();
        _objectClickables = new List<IClickable>();
        _currentStationaryHolds = new List<IHoldPointerStationary>();
        _currentMovingHolds = new List<IDraggable>();
        _cameraDragPlane = _defaultCameraDragPlane = new Plane(Vector3.up, Vector3.zero);
        LoadInputModules(inputReceiverSettings);
    }

    public void LateInit()
    {
        _focusService = ServiceLocator.Instance.GetService<IFocusService>();
    }

    public void TickUnscaled(float deltaTime = 0)
    {
        if (!_camera.gameObject.activeSelf || DisablePhysicalInput)
        {
            return;
        }

#if UNITY_ANDROID
        AndroidTick(deltaTime);
#endif
    }

    public Camera GetCamera()
    {
        return _camera;
    }

    public Plane GetDragPlane()
    {
        return _cameraDragPlane;
    }

    public void SwitchInputCamera(Camera newCamera)
    {
        _camera = newCamera;
        _cameraDragPlane = new Plane(-newCamera.transform.forward, newCamera.transform.position + newCamera.transform.forward);
    }

    public void SwitchModules(InputReceiverSettings newInputReceiverSettings)
    {
        LoadInputModules(newInputReceiverSettings);
    }

    public void RestoreDefaults()
    {
        LoadInputModules(_defaultInputReceiverSettings);
        _camera = Camera.main;
        _cameraDragPlane = _defaultCameraDragPlane;
    }

    private void LoadInputModules(InputReceiverSettings inputReceiverSettings)
    {
        _stationaryNonObjects = inputReceiverSettings.StationaryNonObjects ?? new List<IHoldPointerStationary>();
        _draggableNonObjects = inputReceiverSettings.DraggableNonObjects ?? new List<IDraggable>();
        _clickableNonObjects = inputReceiverSettings.ClickableNonObjects ?? new List<IClickable>();
        _pinchableNonObjects = inputReceiverSettings.PinchableNonObjects ?? new List<IPinchable>();
    }

    private Vector2 GetClickScreenLocation(int touchNumb)
    {
        return Input.touches[touchNumb].position;
    }

    private bool IsPointerOverUI()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
            {
                return true;
            }
        }
        return false;
    }

    //Two fingers pinch
    private void OnPinchBegin()
    {
        if (IsThereAFocusTarget())
        {
            return;
        }

        if (_pinchableNonObjects.Count == 0)
        {
            return;
        }
        Vector2 clickPos1 = GetClickScreenLocation(0);
        Vector2 clickPos2 = GetClickScreenLocation(1);
        _pinchableNonObjects.ForEach((pinchable) =>
        {
            pinchable.OnPinchBegin(clickPos1, clickPos2);
        });
    }

    private void OnPinchMove()
    {
        if (IsThereAFocusTarget())
        {
            _pinchStarted = false;
            OnPinchEnd();
            return;
        }

        Vector2 clickPos1 = GetClickScreenLocation(0);
        Vector2 clickPos2 = GetClickScreenLocation(1);
        _pinchableNonObjects.ForEach((pinchable) =>
        {
            pinchable.OnPinchMove(clickPos1, clickPos2);
        });
    }

    private void OnPinchEnd()
    {
        _pinchableNonObjects.ForEach((pinchable) =>
        {
            pinchable.OnPinchEnd();
        });
    }

    //End two finger pinch

    //Pointer down events
    private void OnPointerDown()
    {
        _initPointerPos = GetClickScreenLocation(0);
        Vector3 clickPositionVector =  _camera.ScreenToWorldPoint(_initPointerPos);
        Ray ray = new Ray(clickPositionVector, _camera.transform.forward);
        RaycastHit[] results = Physics.RaycastAll(ray, float.MaxValue).OrderBy(h => h.distance).ToArray();

        _pointerDownStarted = true;
        _currentStationaryHolds.Clear();
        _currentMovingHolds.Clear();

        _chosenStationaryHold = null;
        _chosenMovingHold = null;
        _holdStarted = false;
        _dragDistanceReached = false;

        bool focusTargetAvailable = IsThereAFocusTarget();
        for (int i = 0; i < results.Length; i++)
        {
            IHoldPointerDown[] holds = results[i].collider.GetComponents<IHoldPointerDown>();
            foreach (var hold in holds)
            {
                if (hold == null || hold.Priority == InputModulePriority.None)
                {
                    continue;
                }
                IHoldPointerStationary stationaryHold = hold as IHoldPointerStationary;
                //Check for focus
                if (stationaryHold != null)
                {
                    if (focusTargetAvailable && _focusService.GetFocusTarget() != stationaryHold.GetGameObject()
                        && !_focusService.OnlyPickableEventAllowed && stationaryHold.Priority != InputModulePriority.InputCleanup)
                    {
                        continue;
                    }
                    _currentStationaryHolds.Add(stationaryHold);
                }
                
                IDraggable movingHold = hold as IDraggable;
                if (movingHold != null)
                {
                    if (focusTargetAvailable && _focusService.GetFocusTarget() != movingHold.GetGameObject())
                    {
                        continue;
                    }
                    _currentMovingHolds.Add(movingHold);
                }
            }   
        }

        if (!focusTargetAvailable)
        {
            foreach (var nonObjectHold in _stationaryNonObjects)
            {
                _currentStationaryHolds.Add(nonObjectHold);
            }

            foreach (var nonObjectHold in _draggableNonObjects)
            {
                _currentMovingHolds.Add(nonObjectHold);
            }
        }
        ChooseHold(_currentStationaryHolds.Cast<IHoldPointerDown>().ToList(), true);
        ChooseHold(_currentMovingHolds.Cast<IHoldPointerDown>().ToList(), false);
    }

    private void OnPointerHold()
    {
        if (!_pointerDownStarted || _chosenStationaryHold == null && _chosenMovingHold == null ||
            !_holdStarted || ( IsThereAFocusTarget() && !_focusService.OnlyPickableEventAllowed)) return;

        if (_chosenStationaryHold != null)
        {
            OnPointerHoldStationary();
        }
        else if (_dragDistanceReached)
        {
            OnPointerHoldMoving();
        }
        else
        {
            IsPointerStationary();
        }
    }

    private void OnPointerUp()
    {
        if (!_pointerDownStarted) return;
        if (_holdStarted && ((_chosenStationaryHold != null && _chosenStationaryHold.OnHoldEnded())
            || (_dragDistanceReached && _chosenMovingHold != null && _chosenMovingHold.OnHoldEnded())))
        {
            _pointerDownStarted = false;
            return;
        }

        if (!_dragDistanceReached && _chosenMovingHold != null)
        {
            _chosenMovingHold.OnHoldEnded();
        }
        OnClick();
    }

    private void OnClick()
    {
        if (_focusService != null && _focusService.OnlyPickableEventAllowed)
        {
            return;
        }
        Vector2 clickPosition = GetClickScreenLocation(0);
        Vector3 clickPositionVector = _camera.ScreenToWorldPoint(clickPosition);
        Ray ray = new Ray(clickPositionVector, _camera.transform.forward);
        RaycastHit[] results = Physics.RaycastAll(ray, float.MaxValue).OrderBy(h => h.distance).ToArray();

        _currentClickables.Clear();
        _pointerDownStarted = false;
        for (int i = 0; i < results.Length; i++)
        {
            GameObject potentialClickable = results[i].collider.gameObject;
            _objectClickables.Clear();
            Component[] clickables = potentialClickable.GetComponents(typeof(IClickable));
            foreach (IClickable clickable in clickables)
            {
                if (clickable.Priority == InputModulePriority.None)
                {
                    continue;
                }

                if (IsThereAFocusTarget() && _focusService.GetFocusTarget() != clickable.GetGameObject())
                {
                    continue;
                }
                _objectClickables.Add(clickable);
            }

            _objectClickables.Sort((c1, c2) => c1.Priority.CompareTo(c2.Priority));
            //We have to ensure that the object with highest priority gets handled first (as its the first element of the hit list)
            _objectClickables.Reverse();
            _currentClickables.AddRange(_objectClickables);
        }

        //Add Non object selectables
        if (!IsThereAFocusTarget())
        {
            foreach (var clickable in _clickableNonObjects)
            {
                _currentClickables.Add(clickable);
            }
        }

        foreach (IClickable currentClickable in _currentClickables)
        {
            if (currentClickable.OnClick(ray))
            {
                return;
            }
        }
    }  

    private void ChooseHold(List<IHoldPointerDown> holdList, bool isStationary)
    {
        holdList.Sort((c1, c2) => c1.Priority.CompareTo(c2.Priority));
        holdList.Reverse();
        foreach (IHoldPointerDown hold in holdList)
        {
            if (hold.OnHoldStarted(_initPointerPos))
            {
                _lastPlanePos = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, GetClickScreenLocation(0));
                _holdStarted = true;
                if (isStationary)
                {
                    _chosenStationaryHold = hold as IHoldPointerStationary;
                }
                else
                {
                    _chosenMovingHold = hold as IDraggable;
                    _draggableDragDistance = _chosenMovingHold.GetMinDragDistance();
                }
                return;
            }
        }
    }

    private void OnPointerHoldStationary()
    {
        _chosenStationaryHold.OnHoldStationary();
        IsPointerStationary();

        if (!_dragDistanceReached)
        {
            return;
        }
        OnStationaryToMoving();
    }

    private void IsPointerStationary()
    {
        Vector3 currentPos = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, GetClickScreenLocation(0));
        Vector3 delta = currentPos - _lastPlanePos;
        float currentDragDistance = 0f;
        DragDirections dragDirections = _chosenMovingHold != null ? _chosenMovingHold.GetDragDirections() : new DragDirections() { x = true, y = true, z = true };

        if (dragDirections.x)
        {
            currentDragDistance += (delta.x * delta.x);
        }

        if (dragDirections.y)
        {
            currentDragDistance += (delta.y * delta.y);
        }

        if (dragDirections.z)
        {
            currentDragDistance += (delta.z * delta.z);
        }

        _dragDistanceReached = currentDragDistance > _draggableDragDistance;
    }

    private void OnStationaryToMoving()
    {
        _chosenStationaryHold.OnStationaryToMoving();
        _chosenStationaryHold = null;
    }

    private void OnPointerHoldMoving()
    {
        _chosenMovingHold.OnHoldMoving(GetClickScreenLocation(0));
    }
    
    private void EndSingleClick()
    {
        if (_chosenStationaryHold != null)
        {
            _chosenStationaryHold.OnHoldEnded();
        }
        if (_chosenMovingHold != null)
        {
            _chosenMovingHold.OnHoldEnded();
        }
    }
    
    //End pointer down events----
    
    private bool IsThereAFocusTarget()
    {
        return _focusService != null && _focusService.GetFocusTarget() != null;
    }

    private void AndroidTick(float deltaTime)
    {
        if (_pinchStarted && Input.touchCount != 2)
        {
            _pinchStarted = false;
            OnPinchEnd();
        }

        if (_clickStarted && Input.touchCount != 1)
        {
            _clickStarted = false;
        }

        if (_androidSecondTouchUsed && Input.touchCount == 0)
        {
            _androidSecondTouchUsed = false;
        }

        if (Input.touchCount == 2 && _pinchStarted &&
        (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary) &&
        (Input.touches[1].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Stationary))
        {
            OnPinchMove();
        }

        if (Input.touchCount == 1 && !_androidSecondTouchUsed && Input.touches[0].phase == TouchPhase.Ended)
        {
            OnPointerUp();
        }

        if (Input.touchCount == 1 && _clickStarted &&
        (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary))
        {
            OnPointerHold();
        }

        if (Input.touchCount == 1 && !_clickStarted && !IsPointerOverUI() && Input.touches[0].phase == TouchPhase.Began)
        {
            OnPointerDown();
            _clickStarted = true;
        }
        if (Input.touchCount == 2 && !_pinchStarted && !IsPointerOverUI() && Input.touches[1].phase == TouchPhase.Began &&
            Input.touches[0].phase != TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled)
        {
            EndSingleClick();
            OnPinchBegin();
            _pinchStarted = true;
            _androidSecondTouchUsed = true;
        }
    }
}
