/*
 * Shows one daily task row: description, progress bar and text, reward entries, a claim button and
 * a claimed state. On Awake the row takes the unclaimed look, with the claim text shown and the
 * checkmark hidden. SetToDone switches it to the claimed look and tints the background with a
 * theme colour. The Unity service and theme settings are fetched lazily through the service
 * locator.
 */
namespace TasksWidget
{
    using MVC;
    using Quests;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class TasksItemViewPresenter : MVC.BaseViewPresenter, ITaskItemViewPresenter
    {
        [SerializeField] private Image Background;
        [SerializeField] private Text Description;
        [SerializeField] private Text ProgressText;
        [SerializeField] private Image ProgressBar ;
        [SerializeField] private Button ClaimButton;
        [SerializeField] private GameObject ClaimText;
        [SerializeField] private GameObject ClaimedCheckmark;

        [SerializeField] private Transform RewardsBase;

        [Header("Prefabs"), SerializeField]
        private GameObject RewardInfoView;
        
        private IUnityService _unityService;
        private ThemeSettings _theme;


        private void Awake()
        {
            ClaimText.SetActive(true);
            ClaimedCheckmark.SetActive(false);
        }

        public void SetDescription(string text)
        {
            Description.text = text;
        }

        public void SetProgress(float progress)
        {
            // fillAmount uses a 0 to 1 range; the controller passes progress divided by target.
            ProgressBar.fillAmount = progress;
        }

        public void SetProgressText(string progressText)
        {
            ProgressText.text = progressText;
        }

        public void SetRewards(RewardInfo[] rewards)
        {
            // Each call appends one entry per reward under RewardsBase, and existing entries are
            // not removed. An empty array adds nothing, and calling twice duplicates the entries.
            foreach (var reward in rewards)
            {
                var rewardInfo = UnityService.InstantiateView<DialogBox.IRewardDisplayViewPresenter>(RewardInfoView, RewardsBase);
                rewardInfo.SetInfo(reward);
            }
        }

        public void SetClaimButtonEnabled(bool interactable)
        {
            ClaimButton.interactable = interactable;
        }

        public void SetToDone()
        {
            ClaimText.SetActive(false);
            ClaimedCheckmark.SetActive(true);
            // The first call triggers the lazy theme load.
            Background.color = Theme.InactiveColorBrighter;
        }

        public IObservable<Unit> OnClaimButtonClicked()
        {
            return ClaimButton.OnClickAsObservable();
        }

        /// <summary>
        /// Cached after the first lookup; the service is looked up again only while the field is
        /// null.
        /// </summary>
        private IUnityService UnityService
        {
            get
            {
                if (_unityService == null)
                {
                    _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
                }

                return _unityService;
            }
        }

        private ThemeSettings Theme
        {
            get
            {
                if (_theme == null)
                {
                    _theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
                }
                return _theme;
            }
        }
    }
}
