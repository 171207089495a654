/*
 * Quest reward that grants a fixed quantity of one kind: coins, coins tracked as XP too, XP, or
 * gems. GetRewardInfo maps the kind to an icon and formats the quantity. Award sends the amount to
 * a per-kind helper, which adds it through the matching service and reports the source to
 * analytics. Daily task rewards also create instances at runtime purely to reuse the display path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quests
{
    [CreateAssetMenu(menuName = ("Quests/Reward/Value"))]
    internal class ValueReward : Reward
    {
        /// <summary>
        /// CoinsXP pays coins like Coins but uses a different coin verb and adds XP tracking.
        /// </summary>
        public enum Type { Coins, CoinsXP, XP, Gems};
        public Type Reward;
        public int Quantity;

        public override RewardInfo GetRewardInfo()
        {
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            IconSettings iconSettings = settingsService.Load<IconSettings>();

            Sprite icon = null;
            switch (Reward)
            {
                case Type.Coins:
                // Both coin kinds show the coin icon.
                case Type.CoinsXP:
                    icon = iconSettings.GetIcon(IconType.Coins);
                    break;
                case Type.XP:
                    icon = iconSettings.GetIcon(IconType.XPIcon);
                    break;
                case Type.Gems:
                    icon = iconSettings.GetIcon(IconType.HardCurrency);
                    break;
                default:
                    Debug.LogError("Unknown reward type: " + Reward);
                    break;
            }
            // For an unknown kind the icon stays null, but the formatted amount is still returned.
            return new RewardInfo { RewardAmount = CurrencyFormatter.CurrencyToString(Quantity, 1), RewardIcon = icon };
        }

        /// <summary>
        /// The default "other" differs from the base's empty string. C# takes optional defaults
        /// from the compile-time type, so calling Award() through a Reward reference passes "".
        /// </summary>
        public override void Award(string taskName = "other")
        {
            switch (Reward)
            {
                case Type.Coins:
                case Type.CoinsXP:
                    ChangeCoins(taskName);
                    break;
                case Type.XP:
                    ChangeOnlyXP(taskName);
                    break;
                case Type.Gems:
                    ChangeGems(taskName);
                    break;
                default:
                    Debug.LogError("Unknown reward type: " + Reward);
                    break;
            }
        }

        public override RewardInfo GetRewardInfoAndAward()
        {
            // Called on this class directly, so the tracked task name is "other". The award
            // happens before the info is built.
            Award();
            return GetRewardInfo();
        }

        private void ChangeCoins(string taskName)
        {
            ICoinsService coinsService = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
            IAnalyticsService analyticsService = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            // Coins adds with the Reward verb. CoinsXP adds with Earn and also logs an XP source,
            // so Quantity 50 logs 50 XP and, below, 50 coins.
            if (Reward == Type.Coins)
            {
                coinsService.Add(CoinsVerb.Reward, Quantity);
            }
            else
            {
                coinsService.Add(CoinsVerb.Earn, Quantity);
                analyticsService.TrackXpSource("questReward", taskName, Quantity);
            }
            // Runs for both coin kinds.
            analyticsService.TrackCoinsSource("questReward", taskName, Quantity);
        }

        private void ChangeOnlyXP(string taskName)
        {
            IAnalyticsService analyticsService = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            ILevelXPService levelXPService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            // Adds Quantity as XP only; no coins change.
            levelXPService.Add(Quantity);
            analyticsService.TrackXpSource("questReward", taskName, Quantity);
        }

        private void ChangeGems(string taskName)
        {
            IAnalyticsService analyticsService = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            IGemsService gemsService = Singleton<ServiceLocator>.Instance.GetService<IGemsService>();

            gemsService.Add(Quantity);
            analyticsService.TrackGemsSource("questReward", taskName, Quantity);
        }
    }
}
