/*
 * Tracks which world object or regular customer is selected and keeps outlines, camera, info
 * panels and window state in step with it. Setting SelectedEntityView to an object outlines it,
 * builds fresh models for the entity and staff panels, starts camera tracking and opens the
 * entity-select window. Setting it to null removes the outline and clears both panels. Closing
 * either window, observed through the status properties wired in LateInit, clears the matching
 * selection. Each unscaled tick closes the entity window when the selected object leaves the gym
 * bounds. LateInit must run before any selection is made, because it fetches the camera, window
 * and gym services.
 */
namespace EntitySelection
{
    using UnityEngine;
    using MVC;
    using UniRx;

    public class EntitySelectionService : IEntitySelectionService, ITickableUnscaled
    {
        private ISelectableEntityView _selectedEntityView;
        private RegularCustomerSelectionWidget.IRegularCustomerSelectionWidgetController _regularCustomerSelectionController;
        private IEntitySelectionController _entitySelectionController;
        private IStaffSelectionController _staffSelectionController;
        private CompositeDisposable _disposables;
        /// <summary>
        /// The customer currently outlined and marked as selected. The getter does not read this
        /// field; it reads the widget controller instead.
        /// </summary>
        private RegularCustomer _selectedRegularCustomer;
        private ICameraTrackingService _cameraTrackingService;
        private IWindowService _windowService;
        private IGymService _gymService;

        public RegularCustomer SelectedRegularCustomer
        {
            get
            {
                // Reads the widget's selected model and unwraps it, so the value follows whatever
                // the widget currently holds.
                var model = RegularCustomerSelectionController.SelectedRegular.Value;

                if (model != null)
                {
                    return ((RegularCustomerSelectionWidget.RegularCustomerModel)model).RegularCustomer;
                }
                return null;
            }

            set
            {
                // The previous customer is un-outlined and unmarked first, even when the same
                // customer is set again.
                if (_selectedRegularCustomer != null)
                {
                    HideTargetOutline(_selectedRegularCustomer.VisualModel);
                    _selectedRegularCustomer.SetRegularAsSelected(false);
                }

                if (value != null)
                {
                    _selectedRegularCustomer = value;
                    _selectedRegularCustomer.SetRegularAsSelected(true);
                    ShowTargetOutline(_selectedRegularCustomer.VisualModel);
                    
                    // Pushes a new model into the widget before its window is opened below.
                    RegularCustomerSelectionController.SelectedRegular.Value = new RegularCustomerSelectionWidget.RegularCustomerModel(value);
                    _cameraTrackingService.FocusOn(_selectedRegularCustomer.transform.position);

                    IsRegularSelectionOpen.Value = true;
                }
                else
                {
                    // The null path writes to the widget only when its controller has been found.
                    // It forgets the customer but leaves the window state untouched.
                    if (RegularCustomerSelectionController != null)
                    {
                        RegularCustomerSelectionController.SelectedRegular.Value = null;
                    }
                    _selectedRegularCustomer = null;
                }
            }
        }

        public ISelectableEntityView SelectedEntityView
        {
            get
            {
                return _selectedEntityView;
            }

            set
            {
                // A non-null value moves the outline from the old object to the new one and then
                // rebuilds both panels. Each panel gets a new model, or null when the object lacks
                // that kind of view.
                if (value != null)
                {
                    if (_selectedEntityView != null)
                    {
                        HideTargetOutline(_selectedEntityView.gameObject);
                    }
                    _selectedEntityView = value;
                    ShowTargetOutline(_selectedEntityView.gameObject);

                    var entityView = _selectedEntityView.EntityView;
                    // EntitySelectionController.Select(null) hides every entity panel. Passing a
                    // new EntityModel hands its ownership to the controller.
                    EntitySelectionController.Select(entityView!= null ? new EntityModel(entityView) : null);
                    var staffView = _selectedEntityView.StaffMemberView;
                    StaffSelectionController.Select(staffView != null ? new StaffModel(staffView) : null);

                    _cameraTrackingService.Track(_selectedEntityView.gameObject, false);

                    // ReactiveProperty does not re-emit an unchanged value, so selecting another
                    // object while the window is open raises no event.
                    IsOpen.Value = true;
                }
                else
                {
                    // Clearing the selection neither closes the window nor stops the camera.
                    // OnSelectionClosed calls this setter and then stops tracking itself.
                    if (_selectedEntityView != null)
                    {
                        HideTargetOutline(_selectedEntityView.gameObject);
                    }
                    _selectedEntityView = null;
                    if (EntitySelectionController != null)
                    {
                        EntitySelectionController.Select(null);
                    }
                    if (StaffSelectionController != null)
                    {
                        StaffSelectionController.Select(null);
                    }
                }
            }
        }

        /// <summary>
        /// IsOpen and IsRegularSelectionOpen are the properties returned by the window service.
        /// Writes made here change that shared status, and outside changes reach the handlers
        /// below.
        /// </summary>
        public void LateInit()
        {
            _cameraTrackingService = Singleton<ServiceLocator>.Instance.GetService<ICameraTrackingService>();
            _windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
            _gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            _disposables = new CompositeDisposable();

            IsOpen = _windowService.GetWindowStatus(WindowType.EntitySelect);
            IsRegularSelectionOpen = _windowService.GetWindowStatus(WindowType.RegularSelect);

            // ReactiveProperty emits its current value on subscribe. If a window is already
            // closed, its handler runs immediately with false, clearing the empty selection and,
            // for the entity window, stopping camera tracking.
            IsOpen.Subscribe(OnSelectionClosed).AddTo(_disposables);
            IsRegularSelectionOpen.Subscribe(OnRegularSelectionClosed).AddTo(_disposables);
        }

        /// <summary>
        /// Checks the selected object's x and z against the gym bounds. Each bound vector holds the
        /// minimum in x and the maximum in y. With Xbound (0, 20), an object at x = 21 closes the
        /// window, while x = 20 stays open.
        /// </summary>
        public void TickUnscaled(float deltaTime)
        {
            if (_selectedEntityView == null)
            {
                return;
            }

            var entityGameObject = _selectedEntityView.gameObject;
            // Unity's overloaded null check is also true for a destroyed object. In that case only
            // a warning is logged on each tick and the selection is kept.
            if (entityGameObject == null)
            {
                Debug.LogWarning("#EntitySelection# Selected entity does not have a gameobject");
                return;
            }

            var entityPosition = entityGameObject.transform.position;

            var bounds = _gymService.GymBounds;

            if (entityPosition.x < bounds.Xbound.x || entityPosition.x > bounds.Xbound.y || entityPosition.z < bounds.Zbound.x || entityPosition.z > bounds.Zbound.y)
            {
                // Closing the window goes through OnSelectionClosed, which clears the selection
                // and stops tracking.
                IsOpen.Value = false;
                return;
            }
        }

        /// <summary>
        /// Both status properties are assigned in LateInit and stay null before it runs.
        /// </summary>
        private ReactiveProperty<bool> IsRegularSelectionOpen { get; set; }
        
        private ReactiveProperty<bool> IsOpen { get; set; }

        /// <summary>
        /// Drops the selected reference and disposes the window subscriptions. Panels and outlines
        /// are left as they are.
        /// </summary>
        public void Destroy()
        {
            _selectedEntityView = null;

            if (_disposables != null)
            {
                _disposables.Dispose();
            }
        }

        /// <summary>
        /// Sets the shader's _OutlineWidth on every renderer under the object. Accessing
        /// Renderer.material gives each renderer its own material instance, so other objects that
        /// share the material are unaffected.
        /// </summary>
        private void ShowTargetOutline(GameObject go)
        {
            var children = go.GetComponentsInChildren<Renderer>();
            foreach (var r in children)
            {
                r.material.SetFloat("_OutlineWidth", 0.03f);
            }
        }

        /// <summary>
        /// A width of 0 hides the outline that ShowTargetOutline drew.
        /// </summary>
        private void HideTargetOutline(GameObject go)
        {
            var children = go.GetComponentsInChildren<Renderer>();
            foreach (var r in children)
            {
                r.material.SetFloat("_OutlineWidth", 0f);
            }
        }

        /// <summary>
        /// Looked up on first use and cached once found. A null result is looked up again on the
        /// next access, which lets the controller be registered later.
        /// </summary>
        private RegularCustomerSelectionWidget.IRegularCustomerSelectionWidgetController RegularCustomerSelectionController
        {
            get
            {
                if (_regularCustomerSelectionController == null)
                {
                    _regularCustomerSelectionController = Singleton<ServiceLocator>.Instance.GetService<RegularCustomerSelectionWidget.IRegularCustomerSelectionWidgetController>();
                }
                return _regularCustomerSelectionController;
            }
        }

        private IEntitySelectionController EntitySelectionController
        {
            get
            {
                if (_entitySelectionController == null)
                {
                    _entitySelectionController = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionController>();
                }
                return _entitySelectionController;
            }
        }

        private IStaffSelectionController StaffSelectionController
        {
            get
            {
                if (_staffSelectionController == null)
                {
                    _staffSelectionController = Singleton<ServiceLocator>.Instance.GetService<IStaffSelectionController>();
                }
                return _staffSelectionController;
            }
        }

        /// <summary>
        /// Fires on every change of the regular-select window status. Only a close clears the
        /// selected customer.
        /// </summary>
        private void OnRegularSelectionClosed(bool open)
        {
            if (!open)
            {
                SelectedRegularCustomer = null;
            }
        }

        /// <summary>
        /// Only a close clears the selection, and tracking stops after the panels are cleared.
        /// </summary>
        private void OnSelectionClosed(bool open)
        {
            if (!open)
            {
                SelectedEntityView = null;
                _cameraTrackingService.StopTracking();
            }
        }
    }
}
