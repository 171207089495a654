/*
 * Builds the per-day campaign reward models by pairing the reward amounts from settings with each
 * day's state and the current day from the campaign rewards service. Each model is read-only data
 * plus a ClaimReward call that goes straight to the service.
 */
using System.Linq;
using UniRx;
using UnityEngine;

namespace TasksWidget
{
    using CampainRewards;

    public class CampaignRewardModel
    {
        /// <summary>
        /// Stores the values as given. The three contract arguments are amounts, one for each
        /// contract length.
        /// </summary>
        public CampaignRewardModel(bool isToday, RewardState state, int coinsRewards, int gemsReward, int contract1Day, int contract2Day, int contract3Day)
        {
            IsToday = isToday;
            State = state;

            CoinsReward = coinsRewards;
            GemsReward = gemsReward;
            ContractDay1Reward = contract1Day;
            ContractDay2Reward = contract2Day;
            ContractDay3Reward = contract3Day;
        }

        public bool IsToday { get; private set; }
        
        public RewardState State { get; private set; }

        public int CoinsReward { get; private set; }

        public int GemsReward { get; private set; }

        public int ContractDay1Reward { get; private set; }
        
        public int ContractDay2Reward { get; private set; }

        public int ContractDay3Reward { get; private set; }

        public void ClaimReward()
        {
            var campaignService = Singleton<ServiceLocator>.Instance.GetService<ICampaignRewardsService>();
            // Claims the service's current day, not the day this model represents. Calling it on
            // any model claims today's reward.
            campaignService.ClaimCurrentDayReward();
        }
    }

    public class CampaingRewardsModelRepository : ICampaingRewardsModelRepository
    {
        public CampaingRewardsModelRepository()
        {
        }

        public CampaignRewardModel[] GetCampaignRewards()
        {
            var campaignService = Singleton<ServiceLocator>.Instance.GetService<ICampaignRewardsService>();
            var settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();

            var rewards = settings.GetCampaignRewards();
            
            var currentDay = campaignService.GetCurrentDay();
            // i is zero-based while days are one-based, so index 0 becomes day 1. With current day
            // 3, only the third model has IsToday set. The array has one entry per reward in
            // settings.
            return rewards.Select((rewardData, i) =>
            {
                var dayIndex = i + 1;
                return new CampaignRewardModel(currentDay == dayIndex, campaignService.GetRewardStateForDay(dayIndex), rewardData.Coins,
                    rewardData.Gems, rewardData.ContractDay1Reward, rewardData.ContractDay2Reward,
                    rewardData.ContractDay3Reward);
            }).ToArray();
        }
    }
}
