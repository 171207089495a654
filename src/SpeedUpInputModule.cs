/*
 * Lets a click speed up a customer's current equipment use. It sets the state's SpeedUp flag,
 * reports analytics and increments the visit director's speed-up counter. SetEquipment must have
 * assigned the state first, and Start resolves the services that OnClick uses.
 */
using UnityEngine;

public class SpeedUpInputModule : MonoBehaviour, IClickable, IInputModule
{
    private AI.CustomerEquipmentUse _stateEquipmentUse;
    private IVisitDirectorService _visitDirectorService;
    private Tutorial.IFocusService _focusService;
    private IAnalyticsService _analytics;

    public InputModulePriority Priority => InputModulePriority.SpeedUpUsage;
    
    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public bool OnClick(Ray ray)
    {
        // While the focus service reports a target other than this object, the click is refused by
        // returning false.
        var target = _focusService.GetFocusTarget();
        if (target != null && target != gameObject)
        {
            return false;
        }

        // Without an assigned state, target and equipment, nothing changes and the click is
        // refused.
        if (_stateEquipmentUse == null || _stateEquipmentUse.Target == null ||
            _stateEquipmentUse.Target.Equipment == null)
        {
            Debug.LogWarning("#SpeedUpModule# Target equipment unassigned");
            return false;
        }

        _stateEquipmentUse.SpeedUp = true;
        _analytics.TrackEquipmentSpeedup(_stateEquipmentUse.Target.Equipment.GetType().Name,
            _stateEquipmentUse.Target.Equipment.Name);
        _visitDirectorService.TotalSpeedUps.Value++;
        return true;
    }

    public void SetEquipment(AI.CustomerEquipmentUse stateEquipmentUse)
    {
        _stateEquipmentUse = stateEquipmentUse;
    }

    private void Start()
    {
        _visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
        _focusService = Singleton<ServiceLocator>.Instance.GetService<Tutorial.IFocusService>();
        _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
    }
}
