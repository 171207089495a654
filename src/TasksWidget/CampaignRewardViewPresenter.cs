/*
 * Shows one day's cell in the campaign reward grid: a day label, a reward icon with its amount,
 * and state markers for today, claimed and missed. The caller picks one reward setter (coins, gems
 * or contract). Each setter turns on exactly one of the three icons and writes the amount as "+ "
 * followed by the formatted value. The state setters switch the missed text and the claimed icon.
 * SetClaimed also disables the button and hides the today marker, so a later SetIsCurrentDay(true)
 * would turn both back on. Clicks are exposed as an observable.
 */
using MVC;

namespace TasksWidget
{
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;

    public class CampaignRewardViewPresenter : MVC.BaseViewPresenter, ICampaignRewardViewPresenter
    {
        [SerializeField] private GameObject CoinsIcon;
        [SerializeField] private GameObject GemsIcon;
        [SerializeField] private Image ContractIcon;
        [SerializeField] private Text ValueLabel;
        [SerializeField] private GameObject ClaimedIcon;
        [SerializeField] private GameObject MissedText;
        [SerializeField] private GameObject TodayIcon;
        [SerializeField] private Text DayLabel;
        [SerializeField] private Button Button;

        private IconSettings _iconSettings;
        
        public void SetDay(int day)
        {
            // Plain concatenation with a lowercase prefix: day 3 gives "day 3".
            DayLabel.text = "day " + day;
        }

        public void SetCoinReward(int coins)
        {
            CoinsIcon.SetActive(true);
            GemsIcon.SetActive(false);
            ContractIcon.gameObject.SetActive(false);
            
            ValueLabel.text = string.Format("+ {0}",CurrencyFormatter.CurrencyToString(coins));
        }

        public void SetGemReward(int gems)
        {
            CoinsIcon.SetActive(false);
            GemsIcon.SetActive(true);
            ContractIcon.gameObject.SetActive(false);
            
            ValueLabel.text = string.Format("+ {0}",CurrencyFormatter.CurrencyToString(gems));
        }

        public void SetContractReward(ContractLength contractLength, int amount)
        {
            CoinsIcon.SetActive(false);
            GemsIcon.SetActive(false);
            ContractIcon.gameObject.SetActive(true);
            
            // The sprite depends on the contract length; the first contract reward triggers the
            // lazy settings load below.
            ContractIcon.sprite = IconSettings.GetContractRewardIcon(contractLength);
            ValueLabel.text = string.Format("+ {0}", CurrencyFormatter.CurrencyToString(amount));
        }

        public void SetIsCurrentDay(bool isCurrent)
        {
            TodayIcon.SetActive(isCurrent);
            // Only the current day's cell is clickable, and the today marker follows the same
            // flag.
            Button.interactable = isCurrent;
        }

        public void SetMissed()
        {
            // The button is left as it is here, unlike in SetClaimed.
            MissedText.SetActive(true);
            ClaimedIcon.SetActive(false);            
        }

        public void SetClaimed()
        {
            MissedText.SetActive(false);
            ClaimedIcon.SetActive(true);
            // A claimed cell cannot be clicked even if it is today. Call this after
            // SetIsCurrentDay, because that method would re-enable the button.
            Button.interactable = false;
            TodayIcon.SetActive(false);   
        }

        public void SetFuture()
        {
            MissedText.SetActive(false);
            ClaimedIcon.SetActive(false);
        }

        public IObservable<Unit> OnButtonClicked()
        {
            return Button.OnClickAsObservable();
        }
        
        /// <summary>
        /// Fetched through the service locator on first access and cached. It is looked up again
        /// only while the field is still null.
        /// </summary>
        private IconSettings IconSettings
        {
            get
            {
                if (_iconSettings == null)
                {
                    _iconSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<IconSettings>();
                }
                return _iconSettings;
            }
        }
    }
}
