/*
 * Unity view for the dialog box. It shows or hides the Base object, animates the content
 * container, and keeps exactly one content child, either a rewards prefab or a message prefab. It
 * exposes accept-button clicks and a close-finished event as observables. The controller answers
 * an accept click by calling ShowHide(false). OnClose fires only after the close animation's
 * completion callback has deactivated Base.
 */
namespace DialogBox
{
    using UnityEngine;
    using UnityEngine.UI;
    using MVC;
    using UniRx;
    using DG.Tweening;

    public class DialogBoxViewPresenter : BaseViewPresenter, IDialogBoxViewPresenter
    {
        [SerializeField]
        private GameObject Base;
        [SerializeField]
        private Transform ContentContainer;
        [SerializeField]
        private Text Title;
        [SerializeField]
        private Transform Content;
        [SerializeField]
        private Button AcceptButton;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject RewardsContentView;
        [SerializeField]
        private GameObject MessageBoxContentView;

        private IUnityService _unityService;
        private Subject<Unit> _onCloseSubject;

        /// <summary>
        /// Skips the animation entirely and does not raise OnClose.
        /// </summary>
        public void ShowHideImmediately(bool show)
        {
            Base.gameObject.SetActive(show);
        }

        /// <summary>
        /// Opening activates Base before animating so the container is visible. Closing deactivates
        /// Base only in the animation's completion callback and then signals OnClose.
        /// </summary>
        public void ShowHide(bool show)
        {
            if (show)
            {
                Base.gameObject.SetActive(true);
                ContentContainer.AnimateOpen();
            }
            else
            {
                ContentContainer.AnimateClose(() =>
                {
                    Base.gameObject.SetActive(false);
                    // The subject is created lazily by OnClose. This line relies on OnClose having
                    // been called first, as the controller does in its constructor.
                    _onCloseSubject.OnNext(Unit.Default);
                });
            }
        }

        public void SetTitle(string text)
        {
            Title.text = text;
        }

        /// <summary>
        /// Content holds a single child view, so any existing one is destroyed before the new
        /// prefab is instantiated under Content. Unity's Destroy takes effect at the end of the
        /// frame, so the old child is still counted until then.
        /// </summary>
        public IRewardsContentViewPresenter InstantiateRewardsContentView()
        {
            if (Content.childCount > 0)
            {
                Destroy(Content.GetChild(0).gameObject);
            }
            return UnityService.InstantiateView<IRewardsContentViewPresenter>(RewardsContentView, Content);
        }

        public IMessageBoxViewPresenter InstantiateMessageBoxViewPresenter()
        {
            if (Content.childCount > 0)
            {
                Destroy(Content.GetChild(0).gameObject);
            }
            return UnityService.InstantiateView<IMessageBoxViewPresenter>(MessageBoxContentView, Content);
        }

        /// <summary>
        /// Each call returns a fresh observable over the button's onClick.
        /// </summary>
        public IObservable<Unit> OnCloseButtonClicked()
        {
            return AcceptButton.OnClickAsObservable();
        }

        public IObservable<Unit> OnClose()
        {
            // The subject is created on first call, and later calls return the same subject.
            return _onCloseSubject ?? (_onCloseSubject = new Subject<Unit>());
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
