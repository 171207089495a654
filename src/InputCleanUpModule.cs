/*
 * Resets input state when a hold begins: it clears the selected entity view and stops camera
 * tracking. It returns false from both OnHoldStarted and OnHoldEnded. Its stationary and
 * stationary-to-moving callbacks do nothing.
 */
using UnityEngine;

public class InputCleanUpModule : IHoldPointerStationary, IHoldPointerDown
{
    private ICameraTrackingService _cameraTrackingService;
    private EntitySelection.IEntitySelectionService _entitySelectionService;

    public InputCleanUpModule()
    {
        _cameraTrackingService = ServiceLocator.Instance.GetService<ICameraTrackingService>();
        _entitySelectionService = ServiceLocator.Instance.GetService<EntitySelection.IEntitySelectionService>();
    }

    #region IInputModule members

    public InputModulePriority Priority => InputModulePriority.InputCleanup;
    
    public GameObject GetGameObject()
    {
        return null;
    }
    #endregion

    #region IHoldPointerStationary members

    public bool OnHoldStarted(Vector2 mousePos)
    {
        // Clearing the selection and stopping tracking happen at the start of every hold this
        // module receives.
        _entitySelectionService.SelectedEntityView = null;
        _cameraTrackingService.StopTracking();
        // Returns false, so this hold isn't reported as handled by this module.
        return false;
    }

    public void OnHoldStationary()
    {
    }

    public void OnStationaryToMoving()
    {
    }

    #endregion

    #region IDraggableObjectHandler members

    public bool OnHoldEnded()
    {
        return false;
    }

    #endregion
}
