/*
 * Shows one competition entry: the stat icon and name, type, remaining time, a score column, a
 * tick when a regular competes, a selection tint and a locked message. The theme is loaded in
 * Awake and supplies the selected colour.
 */
namespace TournamentWindow
{
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;

    public class CompetitionViewPresenter : MVC.BaseViewPresenter, ICompetitionViewPresenter
    {
        [SerializeField] private GameObject StrengthIcon;
        [SerializeField] private GameObject SpeedIcon;
        [SerializeField] private GameObject BeautyIcon;

        [SerializeField] private Text StatNameText;
        [SerializeField] private Text TypeText;
        [SerializeField] private Text TimeRemainingText;
        [SerializeField] private Text ScoreText;
        [SerializeField] private GameObject Tick;
        [SerializeField] private Image Base;
        [SerializeField] private Button Button;
        [SerializeField] private Color GrayColor;
        [SerializeField] private GameObject LockedPanel;
        [SerializeField] private Text LockedMessage;

        private ThemeSettings _theme;

        public void SetStat(StatName statName)
        {
            // Exactly one icon is active for the three stats; any other StatName hides all three.
            StrengthIcon.SetActive(statName == StatName.Strength);
            SpeedIcon.SetActive(statName == StatName.Speed);
            BeautyIcon.SetActive(statName == StatName.Beauty);
            // The label is the enum member's name as written.
            StatNameText.text = statName.ToString();
        }

        public void SetType(string text)
        {
            TypeText.text = text;
        }

        public void SetRemainingTime(string text)
        {
            TimeRemainingText.text = text;
        }

        public void SetLastColumn(string text)
        {
            ScoreText.text = text;
        }

        public void SetIsRegularCustomerCompeting(bool isCompeting)
        {
            Tick.SetActive(isCompeting);
        }

        public IObservable<Unit> OnSelected()
        {
            return Button.OnClickAsObservable();
        }

        public void SetSelected(bool selected)
        {
            // Selected uses the theme's MainColor1, otherwise the serialized gray. This needs
            // Awake to have loaded the theme.
            Base.color = selected ? _theme.MainColor1 : GrayColor;
        }

        public void SetLockedText(string text)
        {
            LockedMessage.text = text;
        }

        private void Awake()
        {
            _theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
        }
    }
}
