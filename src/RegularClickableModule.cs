/*
 * Click handler that selects its regular customer through the entity-selection service, at
 * SelectRegular priority.
 */
using EntitySelection;
using UnityEngine;

public class RegularClickableModule : MonoBehaviour, IClickable
{
    [SerializeField] private RegularCustomer Regular;

    public InputModulePriority Priority => InputModulePriority.SelectRegular;

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public bool OnClick(Ray ray)
    {
        var entitySelection = ServiceLocator.Instance.GetService<IEntitySelectionService>();
        // Clicking the already selected regular returns false and changes nothing.
        if (entitySelection.SelectedRegularCustomer == Regular)
            return false;

        var visitDirector = ServiceLocator.Instance.GetService<IVisitDirectorService>();
        // Only regulars the visit director currently lists can be selected, and true is returned
        // only after the selection changes.
        if (!visitDirector.RegularCustomers.Contains(Regular))
            return false;
        
        entitySelection.SelectedRegularCustomer = Regular;
        return true;
    }
}
