/*
 * Quest reward asset that grants a set number of staff contracts of one length through the staff
 * service, then returns the icon for that contract length and the amount as text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quests
{
    [CreateAssetMenu(menuName = ("Quests/Reward/Contract"))]
    internal class ContractReward : Reward
    {
        public ContractLength ContractLength;
        public int Amount;

        public override RewardInfo GetRewardInfoAndAward()
        {
            IStaffService staffService = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            IconSettings iconSettings = settingsService.Load<IconSettings>();

            // The award comes before the info is built, so each call grants again. GetRewardInfo
            // is not overridden, so a preview through it gets null from the base.
            staffService.AwardContractReward(ContractLength, Amount);

            return new RewardInfo{ RewardIcon = iconSettings.GetContractRewardIcon(ContractLength), RewardAmount = Amount.ToString()};
        }
    }
}
