/*
 * Quest reward that hires one staff member from values set on the asset: type, value, name,
 * contract length and star level. The contract is built, passed to Hire on the Staff service, and
 * a generic staff icon with amount "1" is returned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quests
{
    [CreateAssetMenu(menuName = ("Quests/Reward/Staff"))]
    internal class StaffReward : Reward
    {
        [SerializeField]
        private StaffType StaffType;
        [SerializeField]
        private int Value;
        [SerializeField]
        private string Name;
        [SerializeField]
        private ContractLength ContractLength;
        [SerializeField]
        private int StarLevel;

        public override RewardInfo GetRewardInfoAndAward()
        {
            // Looked up by the concrete type Staff rather than an interface, unlike the other
            // services here.
            Staff staff = Singleton<ServiceLocator>.Instance.GetService<Staff>();
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            IconSettings iconSettings = settingsService.Load<IconSettings>();

            // TimeLeft starts at the full duration that TimeUtil gives for the configured contract
            // length.
            StaffContract staffContract = new StaffContract
            {
                StaffType = StaffType,
                Value = Value,
                Name = Name,
                ContractLength = ContractLength,
                TimeLeft = new UniRx.ReactiveProperty<double>{ Value = TimeUtil.TimeFromContractLength(ContractLength)},
                StarLevel = StarLevel
            };

            // A hire happens on each call. GetRewardInfo is not overridden, so a preview returns
            // null.
            staff.Hire(staffContract);

            return new RewardInfo { RewardAmount = "1", RewardIcon = iconSettings.GetIcon(IconType.Staff)};
        }
    }
}
