/*
 * Makes an entity clickable, so that a click selects it through the entity selection service
 * unless the entity or room placer window is open. The window service is looked up in Start.
 * EntityView and StaffMemberView call GetComponent each time they are read.
 */
using EntitySelection;
using UnityEngine;

public class SelectableEntityView : MonoBehaviour, ISelectableEntityView, IClickable
{
    IWindowService _windowService;

    public IEntityView EntityView => GetComponent<IEntityView>();
    public IStaffMemberView StaffMemberView => GetComponent<IStaffMemberView>();

    GameObject ISelectableEntityView.gameObject => base.gameObject;

    public InputModulePriority Priority => InputModulePriority.SelectEntity;

    void Start()
    {
        _windowService = ServiceLocator.Instance.GetService<IWindowService>();
    }

    public GameObject GetGameObject()
    {
        return base.gameObject;
    }

    public bool OnClick(Ray ray)
    {
        // While either placer window is open the click is refused and false is returned, so
        // placement is not disturbed by selection.
        if (_windowService.GetWindowStatus(WindowType.EntityPlacer).Value || 
            _windowService.GetWindowStatus(WindowType.RoomPlacer).Value)
        {
            return false;
        }

        ServiceLocator.Instance.GetService<IEntitySelectionService>().SelectedEntityView = this;
        return true;
    }
}
