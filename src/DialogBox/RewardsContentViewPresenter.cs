/*
 * Rewards section of the dialog. It shows the description text and creates one reward display per
 * call, from the prefab, under RewardsPanel.
 */
namespace DialogBox
{
    using UnityEngine;
    using MVC;
    using UnityEngine.UI;

    public class RewardsContentViewPresenter : BaseViewPresenter, IRewardsContentViewPresenter
    {
        [SerializeField]
        private Text Description;
        [SerializeField]
        private Transform RewardsPanel;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject RewardsDisplayView;

        private IUnityService _unityService;

        public void SetDescription(string text)
        {
            Description.text = text;
        }

        /// <summary>
        /// Adds a new child each time without removing earlier ones. The rewards view itself is
        /// replaced as a whole by the dialog view before each reward dialog.
        /// </summary>
        public IRewardDisplayViewPresenter InstantiateRewardDisplayView()
        {
            return UnityService.InstantiateView<IRewardDisplayViewPresenter>(RewardsDisplayView, RewardsPanel);
        }

        /// <summary>
        /// Looked up on first use and cached once found.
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
    }
}
