/*
 * Daily task reward that pays gems. The amount comes from the current level's row, in the column
 * chosen by the configured task slot. The info path borrows a temporary gem ValueReward for its
 * icon and formatting. Award adds the gems through the gems service and logs the source under
 * "Tasks" with the task name.
 */
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = ("Quests/Reward/DailyTaskRewardGems"))]
    public class DailyTaskRewardGems : DailyTaskRewardBase
    {
        /// <summary>
        /// Chooses which gem column of the level row is paid.
        /// </summary>
        [SerializeField]
        private DailyTaskType Type;

        public override RewardInfo GetRewardInfo()
        {
            int gemReward = GetGemsReward();

            // Used only to build the display info; it grants nothing itself.
            ValueReward valueReward = CreateInstance<ValueReward>();
            valueReward.Reward = ValueReward.Type.Gems;
            valueReward.Quantity = gemReward;

            return valueReward.GetRewardInfo();
        }

        public override void Award(string optionalTaskName = "")
        {
            // Read again at award time, so the amount follows the player's level at the moment of
            // claiming.
            int gemReward = GetGemsReward();

            IGemsService gemService = Singleton<ServiceLocator>.Instance.GetService<IGemsService>();
            gemService.Add(gemReward);

            IAnalyticsService analyticsService = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            analyticsService.TrackGemsSource("Tasks", optionalTaskName, gemReward);
        }

        private int GetGemsReward()
        {
            DailyQuestRewardData questRewardData = GetQuestRewardData();
            switch (Type)
            {
                case DailyTaskType.Q1:
                    return questRewardData.Q1GemsReward;

                case DailyTaskType.Q2:
                    return questRewardData.Q2GemsReward;

                case DailyTaskType.Q3:
                    return questRewardData.Q3GemsReward;

                case DailyTaskType.QOverall:
                    return questRewardData.QOverallGemsReward;

                default:
                    // Task types not listed here yield 0 gems rather than an error.
                    return 0;
            }
        }
    }


}
