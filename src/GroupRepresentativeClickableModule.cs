/*
 * Stands in for a group of clickable modules. After SetClickables, it takes the first module's
 * priority and GameObject, and it offers each click to the modules in list order until one handles
 * it. Before it is set, the priority is None and clicks return false.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupRepresentativeClickableModule : MonoBehaviour, IClickable
{
    private InputModulePriority _modulePriority;
    private List<IClickable> _clickableModules;

    #region IInputModule members

    public InputModulePriority Priority => _clickableModules != null ? _modulePriority : InputModulePriority.None;

    public GameObject GetGameObject()
    {
        // Before SetClickables, this returns this component's own object.
        return _clickableModules == null ? gameObject : _clickableModules[0].GetGameObject();
    }
    #endregion

    #region IClickable members
    
    public bool OnClick(Ray ray)
    {
        if (_clickableModules == null)
            return false;

        for (int i = 0; i < _clickableModules.Count; i++)
        {
            // Stops at the first module that handles the click, so modules later in the list don't
            // see it.
            if (_clickableModules[i].OnClick(ray))
                return true;
        }

        return false;
    }

    #endregion

    public void SetClickables(List<IClickable> clickables)
    {
        _clickableModules = clickables;
        // The list must have at least one entry, because the priority is read from index 0. An
        // empty list throws here.
        _modulePriority = _clickableModules[0].Priority;
    }
}
