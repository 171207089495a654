/*
 * Model for one player task: streams for the description, progress and completion, the progress
 * target, and reward info. ClaimAward returns a RewardInfo array, as GetRewardsInfo does.
 */
using System;
using UniRx;

namespace TasksWidget
{
    public interface IPlayerTaskModel
    {
        IObservable<string> OnDescriptionChange();
        IObservable<int> OnProgress();
        IObservable<bool> OnCompleted();
        int GetProgressTarget();
        Quests.RewardInfo[] GetRewardsInfo();
        Quests.RewardInfo[] ClaimAward();
        bool IsRewardClaimed();
    }
}
