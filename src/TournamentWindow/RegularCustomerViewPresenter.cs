/*
 * Drives one regular-customer entry in the tournament list. It writes the name, stat strings,
 * portrait and injured flag straight into serialized UI fields, and it exposes its button clicks
 * as an observable. Selection and graying both set the Base image color, so two flags keep the
 * last values and GetColor picks the fallback when the entry is deselected. Theme colors are
 * loaded in Awake, so SetSelected and the selected branch of SetGrayedout need Awake to have run
 * first.
 */
namespace TournamentWindow
{
    using System;
    using MVC;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class RegularCustomerViewPresenter : BaseViewPresenter, IRegularCustomerViewPresenter
    {
        [SerializeField] private Button Button;
        [SerializeField] private Text NameText;
        [SerializeField] private Image Base;
        [SerializeField] private Image Background;
        [SerializeField] private Text Strength;
        [SerializeField] private Text Speed;
        [SerializeField] private Text Beauty;
        [SerializeField] private Image Portrait;
        [SerializeField] private Color GrayColor;
        [SerializeField] private GameObject InjuredIcon;
        
        private ThemeSettings _theme;
        private bool _selected;
        private bool _isGrayedOut;

        public void SetSelected(bool selected)
        {
            _selected = selected;
            // Deselecting falls back to the last graying state; for example, SetGrayedout(true)
            // and then SetSelected(false) gives GrayColor, not white.
            Base.color = selected ? _theme.MainColor1 : GetColor();
        }
        public void SetName(string name)
        {
            NameText.text = name;
        }
        public IObservable<Unit> OnClicked()
        {
            return Button.OnClickAsObservable();
        }
        public void SetGrayedout(bool grayedOut)
        {
            _isGrayedOut = grayedOut;
            Background.color = grayedOut ? GrayColor : Color.white;
            // A selected entry keeps the theme color while grayed out, but ungraying sets Base to
            // white whatever _selected holds.
            if (_selected && grayedOut)
            {
                Base.color = _theme.MainColor1;
            }
            else if (grayedOut)
            {
                Base.color = GrayColor;
            }
            else
            {
                Base.color = Color.white;
            }
        }
        public void SetStrength(string text)
        {
            Strength.text = text;
        }
        public void SetSpeed(string text)
        {
            Speed.text = text;
        }
        public void SetBeauty(string text)
        {
            Beauty.text = text;
        }
        public void SetPortrait(Sprite portrait)
        {
            Portrait.sprite = portrait;
        }
        public void SetInjured(bool injured)
        {
            InjuredIcon.SetActive(injured);
        }

        private void Awake()
        {
            // The theme is read once here and is not reloaded later.
            _theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
        }
        private Color GetColor()
        {
            return _isGrayedOut ? GrayColor : Color.white;
        }
    }
}
