/*
 * Defines the four states a daily campaign reward can take. The service reports the state for a
 * given day and the current day, claims the current day's reward, and signals that claim through
 * an observable.
 */
using UniRx;

namespace CampainRewards
{
    public enum RewardState
    {
        Unclaimed,
        Claimed,
        Missed,
        Future,
    }

    public interface ICampaignRewardsService : IService, IInitializable
    {
        RewardState GetRewardStateForDay( int day );
        int GetCurrentDay();
        void ClaimCurrentDayReward();
        IObservable<Unit> OnClaimedCurrentDayReward();
    }
}
