/*
 * Clears the selected regular customer on a click. When none is selected, the click is left
 * unhandled. Its priority is RegularGoto, and it is tied to no GameObject.
 */
using UnityEngine;

public class DeselectRegularInputModule : IClickable, IInputModule
{
    private readonly EntitySelection.IEntitySelectionService _entitySelectionService;

    public DeselectRegularInputModule()
    {
        _entitySelectionService = ServiceLocator.Instance.GetService<EntitySelection.IEntitySelectionService>();
    }

    #region IClickable members

    public bool OnClick(Ray ray)
    {
        // Returns false when nothing is selected, so the click is not reported as handled.
        if (_entitySelectionService.SelectedRegularCustomer == null)
            return false;

        _entitySelectionService.SelectedRegularCustomer = null;
        return true;
    }

    #endregion

    #region IInputModule members

    public InputModulePriority Priority => InputModulePriority.RegularGoto;

    public GameObject GetGameObject()
    {
        // Returns null because this module belongs to no scene object.
        return null;
    }

    #endregion
}
