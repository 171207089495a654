/*
 * Contract for the daily player-task service: callers read the current dailies, look up completion
 * and rewards by task id, and claim rewards by id. Completion, reward claims and daily resets
 * arrive as streams.
 */
using System;
using UniRx;

namespace Quests
{
    public interface IPlayerTasksService : IService, IInitializable, ILateInitializable, IDestroyable, ITickableUnscaled
    {
        bool AreDailiesAvailable();
        PlayerTask[] GetDailyTasks();
        IObservable<string> OnTaskCompleted();
        bool IsTaskCompleted(string id);
        IObservable<string> OnTaskRewardClaimed();
        void ClaimRewardFor(string id);
        bool IsRewardClaimFor(string id);
        /// <summary>
        /// The countdown is a ReactiveProperty, so a view can bind to it and see every change
        /// without polling.
        /// </summary>
        ReactiveProperty<double> DailyTasksResetCountdown { get; }
        IObservable<Unit> OnDailyTasksReseted();
    }
}
