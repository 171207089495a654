/*
 * Base for daily task rewards that finds the settings row whose level equals the player's current
 * level, so subclasses can read per-task amounts from it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quests
{
    public abstract class DailyTaskRewardBase : Reward
    {
        /// <summary>
        /// Gets the current daily quest reward per the player's level.
        /// </summary>
        /// <returns>DailyQuestRewardData</returns>
        protected DailyQuestRewardData GetQuestRewardData()
        {
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            List<DailyQuestRewardData> rewards = settingsService.GetDailyQuestRewards();
            ILevelXPService levelXpService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            // The match is on exact level, not a range: with rows for levels 5 and 10, a level 7
            // player finds nothing.
            DailyQuestRewardData questRewardData = rewards.FirstOrDefault(r => r.Level == levelXpService.Level.Value);
            // A missing row throws instead of falling back, so every level at which a daily reward
            // is shown or awarded needs its own entry.
            if (questRewardData == null)
            {
                throw new UnityException("Daily reward not found for level " + levelXpService.Level.Value);
            }
            return questRewardData;
        }
    }
}
