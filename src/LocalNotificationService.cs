/*
 * Schedules device notifications while the app is in the background and clears them when it
 * returns. Init must run before the other methods, because it loads the settings and the staff and
 * competition services they use. On pause it queues one notification for each staff contract with
 * enough time left, and one for each competition with a positive Result. On resume it cancels them
 * all. On quit it queues only the contract notifications.
 */
using System;
using Assets.SimpleAndroidNotifications;
using Enums = Assets.SimpleAndroidNotifications.Enums;
using UnityEngine;

public class LocalNotificationService : ILocalNotificationService
{
    private IStaffService _staff;
    private ICompetitionsService _competitions;
    private LocalNotificationsSettings _settings;

    public void Init()
    {
        _settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<LocalNotificationsSettings>();
        // Clears anything still queued from an earlier session before new notifications are
        // scheduled.
        NotificationManager.CancelAll();

        _staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
        _competitions = Singleton<ServiceLocator>.Instance.GetService<ICompetitionsService>();
    }

    public void OnAppPause(bool pause)
    {
        if (pause)
        {
            ScheduleNotificationsStaffContracts();
            ScheduleNotificationsCompetitions();
        }
        else
        {
            NotificationManager.CancelAll();
        }
    }

    public void OnAppQuit()
    {
        ScheduleNotificationsStaffContracts();
    }

    private void ScheduleNotificationsStaffContracts()
    {
        // Converts the warning lead time to seconds, so 120 minutes gives 7200 seconds.
        double secsBeforeExpire = _settings.NotifyMinutesBeforeStaffExpiration * 60;
        _staff.StaffContracts.ForEach(contract =>
        {
            // Contracts already inside the warning window are skipped, since their delay would be
            // negative.
            if (contract.TimeLeft.Value < secsBeforeExpire)
            {
                return;
            }
            
            // Fires the warning secsBeforeExpire ahead of expiry: a TimeLeft of 10000 with 7200
            // gives a delay of 2800 seconds.
            NotificationManager.SendWithAppIcon(
                TimeSpan.FromSeconds(contract.TimeLeft.Value - secsBeforeExpire),
                contract.StaffType.xToString() + " Contract Expired!",
                string.Format("{0} contract will expire in {1} hours", contract.Name, _settings.NotifyMinutesBeforeStaffExpiration / 60),
                Color.white,
                Enums.NotificationIcon.Bell,
                false);
        });
    }

    private void ScheduleNotificationsCompetitions()
    {
        _competitions.GetCompetitions().ForEach(competition =>
        {
            // Competitions whose Result is zero or below get no notification.
            if (competition.Result <= 0)
            {
                return;
            }

            // CompetitionEnd is used directly as the number of seconds from now.
            NotificationManager.SendWithAppIcon(
                TimeSpan.FromSeconds(competition.CompetitionEnd.Value),
                competition.Type + " competition has completed",
                string.Empty,
                Color.white,
                Enums.NotificationIcon.Bell,
                false);
        });
    }
}
