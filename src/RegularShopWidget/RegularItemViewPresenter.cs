/*
 * Presenter for one card in the regular shop's scroll list. It sets name, portrait, stars, cost,
 * lock overlay and hire or dismiss button state from values the controller supplies. Card colours
 * come from theme settings, which are loaded lazily and cached on first use. Clicks on the hire
 * button are exposed as an observable for the controller to subscribe to.
 */
using System.Collections.Generic;
using MVC;
using ScrollViewVirtualization;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularShopWidget
{
    public class RegularItemViewPresenter : BaseViewPresenter, IRegularItemViewPresenter, IScrollItemViewPresenter
    {
        [SerializeField] private GameObject BasePanel;
        [SerializeField] private Image Background;
        [SerializeField] private Image Icon;
        [SerializeField] private Text DisplayName;
        [SerializeField] private List<GameObject> Stars;
        [SerializeField] private GameObject VipLabel;
        [SerializeField] private Image CostIcon;
        [SerializeField] private Text Cost;
        [SerializeField] private GameObject VipSign;
        [SerializeField] private Button HireButton;
        [SerializeField] private Text HireButtonText;
        [SerializeField] private Image[] StatIcons;
        [SerializeField] private GameObject Lock;
        [SerializeField] private Text LockText;
        [SerializeField] private Sprite EmptyPortrait;

        private ThemeSettings _theme;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public IObservable<Unit> OnAttractRetireButtonClicked()
        {
            return HireButton.OnClickAsObservable();
        }

        public void SetDisplayName(string name)
        {
            DisplayName.text = name;
        }

        public void SetIcon(Sprite icon)
        {
            // A null sprite falls back to the serialized empty portrait, so the card never shows a
            // blank image.
            if (icon == null)
            {
                Icon.sprite = EmptyPortrait;
            }
            else
            {
                Icon.sprite = icon;
            }
        }

        public void SetCost(string cost)
        {
            Cost.text = cost;
        }

        public void SetStars(int stars)
        {
            // Shows the first `stars` star objects and hides the rest. For example, 3 of 5 leaves
            // indexes 0 to 2 visible. A value of 0 or less hides all of them.
            for (int index = 0; index < Stars.Count; index++)
            {
                Stars[index].SetActive(index < stars);
            }
        }

        public void SetVip(bool isVip)
        {
            VipLabel.SetActive(isVip);
        }

        public void SetHired(bool isHired, bool isVip)
        {
            // Shop settings are loaded on every call to supply the hire and dismiss labels.
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            RegularShopSettings regularShopSettings = settingsService.Load<RegularShopSettings>();

            Background.color = isHired ? Theme.GetMainCardColor(isVip) : Theme.GetInactiveCardColor(isVip);
            CostIcon.gameObject.SetActive(!isHired);
            // A hired VIP card shows the VIP sign and hides its button. A non-VIP card always
            // shows an interactable button labelled dismiss or hire.
            if (isVip)
            {
                VipSign.SetActive(isHired);
                HireButton.gameObject.SetActive(!isHired);
                HireButton.interactable = !isHired;
            }
            else
            {
                VipSign.SetActive(false);
                HireButton.gameObject.SetActive(true);
                HireButtonText.text = isHired ? regularShopSettings.DismissText : regularShopSettings.HireText;
                HireButton.interactable = true;
            }
        }

        public void SetCostIcon(Sprite sprite, bool isVip)
        {
            CostIcon.sprite = sprite;
            CostIcon.color = Theme.GetMainCardColor(isVip);
        }

        public void SetLocked(string text)
        {
            LockText.text = text;
            Lock.SetActive(true);
        }

        public void EnableButton(bool interactable)
        {
            HireButton.interactable = interactable;
        }

        public void SetUnlocked()
        {
            Lock.SetActive(false);
        }

        public void SetHasCurrency(bool hasCurrency, bool isVip)
        {
            // The cost text uses the theme's negative colour when the player cannot afford the
            // card.
            Cost.color = hasCurrency ? Theme.GetMainCardColor(isVip) : Theme.NegativeColor;
        }

        public void Activate(bool activate)
        {
            BasePanel.SetActive(activate);
        }

        private ThemeSettings Theme
        {
            get
            {
                // The theme is loaded on first access and then reused for this card.
                if (_theme == null)
                {
                    _theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
                }

                return _theme;
            }
        }
    }
}
