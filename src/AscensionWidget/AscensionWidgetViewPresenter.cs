/*
 * Ascension window view. The controller pushes preformatted strings and stamina values into it,
 * and it exposes the ascend button as a click stream. Stamina goes to two nested battery widgets,
 * one for the current tier and one for the next. The cost label is tinted with theme colors loaded
 * in Awake.
 */
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using BatteryWidget;
using MEC;


namespace AscensionWidget
{
    public class AscensionWidgetViewPresenter : BaseWindowViewPresenter, IAscensionWidgetViewPresenter
    {
        [SerializeField] private GameObject Base;
        [SerializeField] private Button AscendButton;
        [SerializeField] private Text AscendButtonText;
        [SerializeField] private Text LevelNowText;
        [SerializeField] private Text LevelNextText;
        [SerializeField] private Text MaxRegularsNowText;
        [SerializeField] private Text MaxRegularsNextText;
        [SerializeField] private Text Hint;
        [SerializeField] private BatteryWidgetInstaller BatteryNowInstaller;
        [SerializeField] private BatteryWidgetInstaller BatteryNextInstaller;

        private ThemeSettings _theme;

        private void Awake()
        {
            // The theme is read only here, so SetCost needs Awake to have run first.
            _theme = ServiceLocator.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
        }

        public IObservable<Unit> OnAscendButtonClicked()
        {
            return AscendButton.OnClickAsObservable();
        }

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        public void SetLevel(string levelNow, string levelNext)
        {
            LevelNowText.text  = levelNow;
            LevelNextText.text = levelNext;
        }

        public void SetStamina(Stamina staminaNow, Stamina staminaNext)
        {
            // No separate maximum is passed, so each battery's controller takes the given
            // stamina's own value as its cap and width.
            BatteryNowInstaller.GetController().SetStamina(staminaNow);
            BatteryNextInstaller.GetController().SetStamina(staminaNext);
        }

        public void SetCost(string cost, bool allowedToClick)
        {
            AscendButtonText.text = cost;

            // Affordable costs use the theme's MainColor2; otherwise the text turns NegativeColor.
            if (allowedToClick)
            {
                AscendButtonText.color = _theme.MainColor2;
            }
            else
            {
                AscendButtonText.color = _theme.NegativeColor;
            }
        }
        
        public void SetMaxRegulars(string now, string next)
        {
            MaxRegularsNowText.text  = now;
            MaxRegularsNextText.text = next;
        }

        public void SetHint(string hint)
        {
            Hint.text = hint;
        }
    }
}
