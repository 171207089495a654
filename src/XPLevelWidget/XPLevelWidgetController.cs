using UniRx;

namespace XPLevelWidget
{
    /// <summary>
    /// Shows the gym's level and its XP towards the next level; the portrait opens the gym page.
    /// </summary>
    public class XPLevelWidgetController
    {
        public XPLevelWidgetController(IXPLevelWidgetViewPresenter viewPresenter)
        {
            var levelXP = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            var windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();

            // A level-up changes both values, so either one refreshes the whole badge.
            Observable.Merge(levelXP.Level, levelXP.Experience).Subscribe(_ =>
            {
                viewPresenter.SetLevel(levelXP.Level.Value.ToString());
                viewPresenter.SetExperience(string.Format("{0}/{1}", levelXP.Experience.Value, levelXP.ExperienceNeeded));
                viewPresenter.SetExperienceBarFill((float)levelXP.Experience.Value / levelXP.ExperienceNeeded);
            }).AddTo(viewPresenter);

            viewPresenter.OnPortaitButtonClicked()
                .Subscribe(_ => windowService.OpenWindowAndCloseAllOthers(WindowType.GymProfile))
                .AddTo(viewPresenter);
        }
    }
}
