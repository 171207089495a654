using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Quests
{
    /// <summary>
    /// Tracks daily tasks: unlocks them at a player level, counts down to a periodic reset, records
    /// completion and claimed rewards in the saved state, and reports changes as observables.
    /// </summary>
    public class PlayerTasksService : IPlayerTasksService
    {
        /// <summary>
        /// Saved with the player's cloud data, so completion, claims and the countdown survive
        /// restarts.
        /// </summary>
        public class TasksServiceState
        {
            public ReactiveDictionary<string, bool> TaskCompletion;
            public ReactiveDictionary<string, bool> TaskRewardClaimed;
            public ReactiveProperty<double> DailyTasksResetCountdown;

            public TasksServiceState()
            {
                TaskCompletion = new ReactiveDictionary<string, bool>();
                TaskRewardClaimed = new ReactiveDictionary<string, bool>();
                // A countdown of zero is below nothing, so a fresh state only resets on the first
                // tick after it goes negative.
                DailyTasksResetCountdown = new ReactiveProperty<double>(0d);
            }
        }

        private PlayerCloudData _playerCloudData;
        private ISettingsService _settingsService;
        private ILevelXPService _levelXP;
        private IAnalyticsService _analytics;

        private QuestsSettings _questSettings;

        private readonly Dictionary<string, IDisposable> _taskDisposables = new Dictionary<string, IDisposable>();
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        private readonly Subject<Unit> _onDailyResetSubject = new Subject<Unit>();
        /// <summary>
        /// Exposes the saved countdown itself, so listeners see every tick and every reset.
        /// </summary>
        public ReactiveProperty<double> DailyTasksResetCountdown
        {
            get
            {
                return State.DailyTasksResetCountdown;
            }
        }
        /// <summary>
        /// Read through the save game on every access, so a replaced save game is picked up without
        /// re-binding.
        /// </summary>
        private TasksServiceState State
        {
            get
            {
                return _playerCloudData.SaveGame.TasksState;
            }
        }

        #region IService
        public void Init()
        {
            var locator = Singleton<ServiceLocator>.Instance;
            _playerCloudData = locator.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
            _settingsService = locator.GetService<ISettingsService>();
            _levelXP = locator.GetService<ILevelXPService>();
            _analytics = locator.GetService<IAnalyticsService>();
            _questSettings = _settingsService.Load<QuestsSettings>();
        }

        /// <summary>
        /// Applies offline time, then either starts a new day or resumes listening to the tasks of
        /// the current one.
        /// </summary>
        public void LateInit()
        {
            // The first day starts on the level-up that unlocks the dailies (the countdown of a
            // day never started is 0), before the tasks widget rebuilds its rows for the new level.
            _levelXP.Level.Skip(1)
                .Where(_ => AreDailiesAvailable() && State.DailyTasksResetCountdown.Value <= 0d)
                .Subscribe(_ => ResetDailies())
                .AddTo(_disposables);

            // Below the unlock level neither the countdown nor any task subscription is touched,
            // and the offline time is not deducted.
            if (!AreDailiesAvailable())
            {
                return;
            }

            // Factor the seconds the game has been off into the reset countdown.
            State.DailyTasksResetCountdown.Value -= _playerCloudData.SecondsPassedSinceSave;

            // Determine if the player tasks where reset and start a new day.
            var shouldNewDay = State.DailyTasksResetCountdown.Value < 0.0d;
            // A single countdown value is compared, so any offline span longer than the remaining
            // time starts only one new day, however many periods passed.
            Debug.LogFormat("#PlayerTasksService# Daily reset: {0} DailyTasksResetCountdown {1}", shouldNewDay, State.DailyTasksResetCountdown.Value);
            // ResetDailies sets the countdown itself as well; the assignment just above it is
            // repeated there.
            if (shouldNewDay)
            {
                // Set the reset countdown to the amount of mintues specified in the QuestsSettings
                State.DailyTasksResetCountdown.Value = _questSettings.DailyMinutesReset * 60;

                // Reset every daily task.
                ResetDailies();
            }
            else
            {
                // Keep track of every daily task.
                foreach (PlayerTask task in _questSettings.DailyTasks)
                {
                    // Tasks already completed are subscribed again here; OnTaskCheckChanged only
                    // drops the listener once the check reports true again.
                    SubscribeToTaskCheck(task);
                }
            }
        }

        /// <summary>
        /// Disposes the task subscriptions, any task checks that are disposable, and the composite
        /// disposables.
        /// </summary>
        public void Destroy()
        {
            // The dictionary is not cleared here, so this service must not be reused after
            // Destroy.
            foreach (KeyValuePair<string, IDisposable> pair in _taskDisposables)
            {
                pair.Value.Dispose();
            }
            foreach (PlayerTask task in _questSettings.DailyTasks)
            {
                IDisposable disposableCheck = task.Check as IDisposable;
                if (disposableCheck != null)
                {
                    disposableCheck.Dispose();
                }
            }

            _disposables.Dispose();
        }

        /// <summary>
        /// Unscaled time, so pausing or changing the time scale does not slow down the daily reset.
        /// </summary>
        public void TickUnscaled(float deltaTime)
        {
            // If the player hasn't unlocked dailies yet, skip.
            if (!AreDailiesAvailable())
            {
                return;
            }
            // Decrease the daily tasks are reset count down.
            State.DailyTasksResetCountdown.Value -= deltaTime;
            // The reset fires when the countdown goes below zero, so exactly reaching 0 waits one
            // more tick.
            bool resetTimeReached = State.DailyTasksResetCountdown.Value < 0.0d;
            if (resetTimeReached)
            {
                ResetDailies();
            }
        }
        #endregion

        #region IPlayerTasksService

        /// <summary>
        /// Returns an array with every type of daily task available in the game.
        /// </summary>
        /// <returns>Array<PlayerTask></returns>
        public PlayerTask[] GetDailyTasks()
        {
            return _questSettings.DailyTasks;
        }

        /// <summary>
        /// States if the player has unlocked daily tasks, based on the level they currently are.
        /// </summary>
        /// <returns>Boolean</returns>
        public bool AreDailiesAvailable()
        {
            // Inclusive: a player exactly at DailyLevelUnlocked already has dailies.
            return _levelXP.Level.Value >= _questSettings.DailyLevelUnlocked;
        }

        /// <summary>
        /// Observable that notifies when a task has been completed.
        /// </summary>
        /// <returns>Task id</returns>
        public IObservable<string> OnTaskCompleted()
        {
            // Return every player task that is completed.
            var taskCompleteAdd = State.TaskCompletion.ObserveAdd().Where(e => e.Value).Select(e => e.Key);
            // Removals during a reset are not reported, so this never emits on a reset.
            var taskCompleteUpdate = State.TaskCompletion.ObserveReplace().Where(e => e.NewValue).Select(e => e.Key);

            return Observable.Merge(taskCompleteAdd, taskCompleteUpdate);
        }

        /// <summary>
        /// Checks if a task has been completed.
        /// </summary>
        /// <param name="id">Task id</param>
        /// <returns>Boolean</returns>
        public bool IsTaskCompleted(string id)
        {
            // Unknown ids count as not completed.
            bool isTaskComplete = false;

            if (State.TaskCompletion.ContainsKey(id))
            {
                isTaskComplete = State.TaskCompletion[id];
            }
            return isTaskComplete;
        }

        /// <summary>
        /// Observable that notifies when a task reward has been claimed.
        /// </summary>
        /// <returns>Task id</returns>
        public IObservable<string> OnTaskRewardClaimed()
        {
            // As for completion, adds and replacements with true are merged into a single stream
            // of ids.
            var taskRewardClaimedAdd = State.TaskRewardClaimed.ObserveAdd().Where(e => e.Value).Select(e => e.Key);
            var taskRewardClaimedUpdate = State.TaskRewardClaimed.ObserveReplace().Where(e => e.NewValue).Select(e => e.Key);

            return Observable.Merge(taskRewardClaimedAdd, taskRewardClaimedUpdate);
        }

        /// <summary>
        /// Takes a given daily task id and marks it as claimed.
        /// </summary>
        /// <param name="id">Task id</param>
        public void ClaimRewardFor(string id)
        {
            // Adds or overwrites, so claiming twice is harmless and emits a replace event the
            // second time.
            if (!State.TaskRewardClaimed.ContainsKey(id))
            {
                State.TaskRewardClaimed.Add(id, true);
            }
            else
            {
                State.TaskRewardClaimed[id] = true;
            }
        }

        /// <summary>
        /// Checks if a daily task has had its rewards claimed.
        /// </summary>
        /// <param name="id">Task id</param>
        /// <returns>Boolean</returns>
        public bool IsRewardClaimFor(string id)
        {
            // Unknown ids count as not claimed.
            if (!State.TaskRewardClaimed.ContainsKey(id))
            {
                return false;
            }
            return State.TaskRewardClaimed[id];
        }

        /// <summary>
        /// Observable that notifies when the daily tasks are reset.
        /// </summary>
        /// <returns>Unit</returns>
        public IObservable<Unit> OnDailyTasksReseted()
        {
            // Hot subject: subscribers only get resets that happen after they subscribe.
            return _onDailyResetSubject;
        }
        #endregion

        /// <summary>
        /// Resets all the daily tasks.
        /// </summary>
        private void ResetDailies()
        {
            // Guard repeated here because LateInit and TickUnscaled reach this from different
            // paths.
            if (!AreDailiesAvailable())
            {
                return;
            }
            
            // Old subscriptions must go before SubscribeToTaskCheck, which uses Dictionary.Add and
            // would throw on a duplicate id.
            foreach (KeyValuePair<string, IDisposable> pair in _taskDisposables)
            {
                pair.Value.Dispose();
            }
            _taskDisposables.Clear();

            // Example: DailyMinutesReset of 1440 gives 86400 seconds.
            State.DailyTasksResetCountdown.Value = _questSettings.DailyMinutesReset * 60;

            // Fetched per reset rather than cached in this service.
            IQuestService questService = Singleton<ServiceLocator>.Instance.GetService<IQuestService>();
            foreach(PlayerTask task in _questSettings.DailyTasks)
            {
                // Progress saved by the quest service for this task id is wiped, so checks start
                // from zero.
                questService.ClearQuestState(task.ID);
                // Removal rather than setting false, so the next completion arrives as an add
                // event.
                State.TaskCompletion.Remove(task.ID);
                State.TaskRewardClaimed.Remove(task.ID);
                SubscribeToTaskCheck(task);
                // Every daily task is reported as started on each reset.
                _analytics.TrackPlayerTaskStart(task.ID);
            }

            // Notify that daily tasks are reset.
            _onDailyResetSubject.OnNext(Unit.Default);
        }

        /// <summary>
        /// Subscribes to play tasks completion status.
        /// </summary>
        /// <param name="task">Player task to subscribe to</param>
        private void SubscribeToTaskCheck(PlayerTask task)
        {
            // Subscribe to daily task check, this will notify when the daily task gets completed.
            IDisposable taskDisposable = task.Check.OnCheckChanged(task.ID).Subscribe(c => OnTaskCheckChanged(task, c));
            // Throws if the task id is already subscribed; callers clear the dictionary first.
            _taskDisposables.Add(task.ID, taskDisposable);
        }

        /// <summary>
        /// Callback for the subscription on task completition
        /// </summary>
        /// <param name="task">Player to be confirming completition</param>
        /// <param name="completed">New completition state</param>
        private void OnTaskCheckChanged(PlayerTask task, bool completed)
        {
            // Add id to completition status if it doesn't exist.
            if (!State.TaskCompletion.ContainsKey(task.ID))
            {
                // A first report of false is stored too, so the key exists before any completion.
                State.TaskCompletion.Add(task.ID, completed);
            }

            // A later false after true is ignored, so completion stays until the next reset.
            if (completed)
            {
                // Daily task has been completed. Update task completed status.
                State.TaskCompletion[task.ID] = completed;

                // Clear subscription since the task has been completed and we no longer need to listen for it to change.
                // The subscription will get re-subscribed on the next reset.
                if (_taskDisposables.ContainsKey(task.ID))
                {
                    // Disposing from within the check's own callback; the listener is removed so
                    // Destroy and ResetDailies do not dispose it twice.
                    _taskDisposables[task.ID].Dispose();
                    _taskDisposables.Remove(task.ID);
                }

                // Reported once per completion, because the listener is dropped right after.
                _analytics.TrackPlayerTaskComplete(task.ID);
            }
        }
    }
}
