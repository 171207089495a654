/*
 * Shows a single reward as its icon sprite and its amount with a leading plus sign. For example,
 * an amount of 50 displays as "+50".
 */
namespace DialogBox
{
    using UnityEngine;
    using MVC;
    using UnityEngine.UI;
    using Quests;

    public class RewardDisplayViewPresenter : BaseViewPresenter, IRewardDisplayViewPresenter
    {
        [SerializeField]
        private Image Icon;
        [SerializeField]
        private Text Amount;

        public void SetInfo(RewardInfo info)
        {
            Icon.sprite = info.RewardIcon;
            Amount.text = "+" + info.RewardAmount;
        }
    }
}
