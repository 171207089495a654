/*
 * Base for input handlers: a priority plus a GameObject accessor.
 */
using UnityEngine;

public interface IInputModule
{
    InputModulePriority Priority
    {
        get;
    }
    GameObject GetGameObject();
}
