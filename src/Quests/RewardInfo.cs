/*
 * Plain holder for what a reward display shows: an icon sprite and amount text.
 */
using UnityEngine;

namespace Quests
{
    public class RewardInfo
    {
        public Sprite RewardIcon;
        public string RewardAmount;
    }
}
