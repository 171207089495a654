/*
 * Base for reward assets. Each virtual member does nothing by default and the info methods return
 * null, so subclasses override only the paths they support.
 */
using UnityEngine;

namespace Quests
{
    public abstract class Reward : ScriptableObject
    {
        public virtual RewardInfo GetRewardInfoAndAward()
        {
            return null;
        }

        public virtual RewardInfo GetRewardInfo()
        {
            return null;
        }

        public virtual void Award(string optionalTaskName = "")
        {
        }
    }
}
