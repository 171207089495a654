/*
 * Selection panel for usable equipment, showing remaining time, coin reward, a stamina value with
 * a tier-coloured icon, and a stat icon with its label. It also exposes clicks on the upgrade
 * button.
 */
namespace EntitySelection
{
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;

    public class EquipmentViewPresenter : PhysicalEntityViewPresenter, IEquipmentViewPresenter
    {
        [SerializeField]
        private Text TimeUsage;

        [SerializeField]
        private Text CoinReward;
        
        [SerializeField]
        private Image StaminaIcon;

        [SerializeField]
        private Text StaminaText;

        [SerializeField]
        private Button UpgradeButton;

        [SerializeField]
        private GymFlavorPropertyViewPresenter GymFlavorProperty;

        /// <summary>
        /// Each access returns a new observable over the button's onClick.
        /// </summary>
        public IObservable<Unit> OnUpgradeButtonClicked { get { return UpgradeButton.OnClickAsObservable(); } }

        public void SetTimeUse(string text)
        {
            TimeUsage.text = text;
        }

        public void SetCoinReward(string text)
        {
            CoinReward.text = text;
        }

        /// <summary>
        /// The icon is tinted with the colour passed in, which the selection controller derives
        /// from the stamina tier.
        /// </summary>
        public void SetStamina(string text, Color iconColor)
        {
            StaminaText.text = text;
            StaminaIcon.color = iconColor;
        }

        /// <summary>
        /// Writes into the icon and text of the nested flavor property view.
        /// </summary>
        public void SetStat(Sprite icon, string text)
        {
            GymFlavorProperty.Icon.sprite = icon;
            GymFlavorProperty.Text.text = text;
        }
    }
}
