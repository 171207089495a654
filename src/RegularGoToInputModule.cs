using UnityEngine;

/// <summary>
/// Clicks clear the selected regular customer, as in the deselect module.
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

        _entitySelectionService.SelectedRegularCustomer = null;
        return true;
    }

    #endregion
}
