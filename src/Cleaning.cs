/*
 * Counts down the shared janitor cleaning timer held by the staff service. A gym-cleaned event
 * only sets a flag, and the next CleaningTick restarts the timer at the configured cleaning time.
 * Each later tick then subtracts frame time until the timer reaches zero.
 */
using AI;
using UniRx;
using UnityEngine;

public class Cleaning : AI.IEntity, ICleaning
{
    /// <summary>
    /// The gym-cleaned signal is tied to the janitor's object, so it ends when the janitor goes.
    /// </summary>
    public Cleaning(GameObject owner)
    {
        _staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
        _staffSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<StaffSettings>();
        Singleton<ServiceLocator>.Instance.GetService<RenneTro.IRenneTroService>().OnGymCleaned().Subscribe(OnStartCleaning).AddTo(owner);
    }

    public bool ShouldClean { get { return _staff.JanitorCleaningTimer.Value > 0; } }

    public void CleaningTick()
    {
        var cleaning = _staff.JanitorCleaningTimer;

        if (_startCleaningTrigger)
        {
            cleaning.Value = _staffSettings.JanitorCleaningTime;
            _startCleaningTrigger = false;
        }

        // Once the timer is at or below zero it is left alone, so it can dip slightly negative on
        // its last tick but never further.
        if (cleaning.Value <= 0)
        {
            return;
        }
        cleaning.Value -= Time.deltaTime;
    }

    void OnStartCleaning(Unit unit)
    {
        _startCleaningTrigger = true;
    }

    StaffSettings _staffSettings;
    IStaffService _staff;
    bool _startCleaningTrigger;
}
