using UnityEngine;

/// <summary>
/// A click on the floor sends the selected regular customer there.
/// </summary>
public class RegularGoToInputModule : IClickable, IInputModule
{
    private readonly EntitySelection.IEntitySelectionService _entitySelectionService;

    public RegularGoToInputModule()
    {
        _entitySelectionService = ServiceLocator.Instance.GetService<EntitySelection.IEntitySelectionService>();
    }

    #region IInputModule members

    public InputModulePriority Priority => InputModulePriority.RegularGoto;

    /// <summary>
    /// Throws if no regular customer is selected.
    /// </summary>
    public GameObject GetGameObject()
    {
        return _entitySelectionService.SelectedRegularCustomer.gameObject;
    }
    #endregion

    #region IClickable members

    public bool OnClick(Ray ray)
    {
        if (_entitySelectionService.SelectedRegularCustomer == null)
            return false;

        // The floor is the ground plane at height zero.
        float enter;
        if (!new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter))
            return false;

        _entitySelectionService.SelectedRegularCustomer.RegularCommandExecutor.ReplaceGoTo(ray.GetPoint(enter));
        return true;
    }

    #endregion
}
