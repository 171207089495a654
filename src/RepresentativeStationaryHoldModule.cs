/*
 * Wraps another stationary-hold module and forwards every hold callback to it. Priority and
 * GameObject read None and null until SetModuleToRepresent is called. The forwarded callbacks need
 * that call first, because they use the wrapped module without a null check.
 */
using UnityEngine;

public class RepresentativeStationaryHoldModule : MonoBehaviour, IHoldPointerStationary
{
    private IHoldPointerStationary _actualModule;

    public RepresentativeStationaryHoldModule()
    {
    }

    #region IInputModule members
    
    public InputModulePriority Priority => _actualModule != null ? _actualModule.Priority : InputModulePriority.None;

    public GameObject GetGameObject()
    {
        return _actualModule != null ? _actualModule.GetGameObject() : null;
    }

    #endregion

    #region IHoldPointerDown members

    public bool OnHoldStarted(Vector2 mousePos)
    {
        // Throws a NullReferenceException if no module has been set.
        return _actualModule.OnHoldStarted(mousePos);
    }
    #endregion

    #region IDraggableObjectHandler members
    public bool OnHoldEnded()
    {
        return _actualModule.OnHoldEnded();
    }

    #endregion

    #region IHoldPointerStationary members
    public void OnHoldStationary()
    {
        _actualModule.OnHoldStationary();
    }

    public void OnStationaryToMoving()
    {
        _actualModule.OnStationaryToMoving();
    }

    #endregion

    public void SetModuleToRepresent(IHoldPointerStationary holdPointerStationary)
    {
        // The module can be replaced at any time, and later callbacks go to the new one.
        _actualModule = holdPointerStationary;
    }
}
