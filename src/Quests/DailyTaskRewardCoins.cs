/*
 * Daily task reward that pays coins. The amount comes from the current level's row, in the column
 * chosen by the task slot set on the asset. GetRewardInfo builds a temporary coin ValueReward only
 * to reuse its icon and formatting. Award adds the coins and logs the coin source under "Tasks"
 * with the task name.
 */
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = ("Quests/Reward/DailyTaskRewardCoins"))]
    public class DailyTaskRewardCoins : DailyTaskRewardBase
    {
        /// <summary>
        /// Chooses which column of the level row is paid.
        /// </summary>
        [SerializeField]
        private DailyTaskType Type;

        public override RewardInfo GetRewardInfo()
        {
            int coinReward = GetCoinReward();

            // Created only for display and never awarded, so no coins move here.
            ValueReward valueReward = CreateInstance<ValueReward>();
            valueReward.Reward = ValueReward.Type.Coins;
            valueReward.Quantity = coinReward;

            return valueReward.GetRewardInfo();
        }

        public override void Award(string optionalTaskName = "")
        {
            // Recomputed when awarding, so if the level changes between showing and claiming, the
            // new level's amount is paid.
            int coinReward = GetCoinReward();

            ICoinsService coinsService = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
            coinsService.Add(CoinsVerb.Reward, coinReward, true);

            IAnalyticsService analyticsService = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            analyticsService.TrackCoinsSource("Tasks", optionalTaskName, coinReward);
        }

        private int GetCoinReward()
        {
            DailyQuestRewardData questRewardData = GetQuestRewardData();
            switch (Type)
            {
                case DailyTaskType.Q1:
                    return questRewardData.Q1CoinsReward;
                case DailyTaskType.Q2:
                    return questRewardData.Q2CoinsReward;
                case DailyTaskType.Q3:
                    return questRewardData.Q3CoinsReward;
                case DailyTaskType.QOverall:
                    return questRewardData.QOverallCoinsReward;
                default:
                    // A task type not listed here pays 0 instead of throwing.
                    return 0;
            }
        }
    }
}
