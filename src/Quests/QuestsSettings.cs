/*
 * Lists quests and daily tasks. The class has no access modifier, so it is internal to its
 * assembly.
 */
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Settings/Quests")]
    class QuestsSettings : GymWorld.Settings
    {
        public Quest[] Quests;
        
        [Header("Daily Tasks")]
        public PlayerTask[] DailyTasks;
        public int DailyLevelUnlocked = 5;
        public int DailyMinutesReset = 1440; // 24h
    }
}
