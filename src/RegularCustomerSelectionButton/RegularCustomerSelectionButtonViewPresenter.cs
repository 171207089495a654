/*
 * Lays out and animates the regular-slot drawer, whose slots are pooled children of the scroll
 * content that are hidden together and reused or instantiated by index. The drawer slides to x 0
 * when open and, when closed, to minus the sum of the content width, the buy button width and two
 * margins. After layout changes, the buy button position, the closed drawer offset and the
 * viewport width are recomputed two frames later from the content's current rect width.
 */
using System.Collections.Generic;
using DG.Tweening;
using MEC;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularCustomerSelectionButton
{
    public class RegularCustomerSelectionButtonViewPresenter :
        BaseViewPresenter,
        IRegularCustomerSelectionButtonViewPresenter
    {
        [SerializeField] private RectTransform DrawerTransform;
        [SerializeField] private RectTransform RegularSlotsScrollContent;
        [SerializeField] private RectTransform Viewport;
        [SerializeField] private Button BuyMoreSlotsButton;
        [SerializeField] private Button RegularButton;
        [SerializeField] private GameObject RegularSlotViewPrefab;
        [SerializeField] private Image NotificationDot;

        private IUnityService _unityService;
        /// <summary>
        /// Last requested drawer state; the delayed layout pass reads it to decide whether to snap
        /// the drawer to the new closed offset.
        /// </summary>
        private bool _isOpen;

        private Tween _drawerAnim;

        private const float BUTTON_MARGIN = 2f;
        private const float VIEWPORT_EXTRA_WIDTH = 34f;
        private const float MAX_VIEWPORT_WIDTH = 634f;

        public Image HighlightDot => NotificationDot;

        public IObservable<Unit> OnBuyRegularButtonClicked => BuyMoreSlotsButton.OnClickAsObservable();

        public IObservable<Unit> OnRegularButtonClicked => RegularButton.OnClickAsObservable();

        public void DisableAllRegularSlotViewPresenters()
        {
            for (int i = 0; i < RegularSlotsScrollContent.childCount; i++)
            {
                RegularSlotsScrollContent.GetChild(i).gameObject.SetActive(false);
            }
        }

        public IRegularSlotViewPresenter GetOrInstantiateRegularSlotViewPresenterAt(int index)
        {
            // At or past the child count a new slot is instantiated under the content. Otherwise
            // the existing child's presenter is returned, still in whatever active state it had.
            if (RegularSlotsScrollContent.childCount <= index)
            {
                return _unityService.InstantiateView<IRegularSlotViewPresenter>(RegularSlotViewPrefab,
                    RegularSlotsScrollContent);
            }

            return RegularSlotsScrollContent.GetChild(index).GetComponent<IRegularSlotViewPresenter>();
        }

        public void OpenCloseDrawer(bool open)
        {
            _isOpen = open;
            float targetPosition = 0;
            if (_isOpen == false)
            {
                targetPosition -= CalculateDrawerClosePosition();
            }

            // Killing the running tween keeps a rapid open/close from having two tweens move the
            // same anchor.
            if (_drawerAnim != null)
            {
                _drawerAnim.Kill();
            }

            // Slides over 0.4 seconds with snapping on. SetUpdate(true) runs the tween on unscaled
            // time, so a zero time scale does not stop it.
            _drawerAnim = DrawerTransform.DOAnchorPosX(targetPosition, 0.4f, true).SetUpdate(true);
        }

        public void UpdateBuyRegularButtonPosition()
        {
            Timing.RunCoroutine(UpdateBuyRegularButtonPositionOnNextFrame());
        }

        private void Awake()
        {
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
        }

        private void Start()
        {
            UpdateBuyRegularButtonPosition();
            // Start runs the layout pass once, then LateInit schedules another one a frame later.
            Timing.RunCoroutine(LateInit());
        }

        public IEnumerator<float> LateInit()
        {
            yield return Timing.WaitForOneFrame;
            UpdateBuyRegularButtonPosition();
        }

        /// <summary>
        /// The two-frame wait lets the content's rect width catch up with slots enabled or added
        /// before the call. Example: with content width 400 and buy button width 100, the button
        /// goes to x 402, a closed drawer to x -504, and the viewport to min(634 + 50, 400 + 34) =
        /// 434 wide. With content width 800, the button is capped at x 636 and the viewport at 684.
        /// </summary>
        private IEnumerator<float> UpdateBuyRegularButtonPositionOnNextFrame()
        {
            yield return Timing.WaitForOneFrame;
            yield return Timing.WaitForOneFrame;

            RectTransform buyMoreRegularsTrans = (RectTransform)BuyMoreSlotsButton.transform;

            Vector2 anchoredPos = buyMoreRegularsTrans.anchoredPosition;

            float regularSlotsWidth = Mathf.Min(MAX_VIEWPORT_WIDTH, RegularSlotsScrollContent.rect.width);
            anchoredPos.x = regularSlotsWidth + BUTTON_MARGIN;
            buyMoreRegularsTrans.anchoredPosition = anchoredPos;

            if (_isOpen == false)
            {
                Vector2 drawerAnchoredPos = DrawerTransform.anchoredPosition;
                drawerAnchoredPos.x = -CalculateDrawerClosePosition();
                DrawerTransform.anchoredPosition = drawerAnchoredPos;
            }

            Vector2 viewportSize = Viewport.sizeDelta;
            viewportSize.x = Mathf.Min(MAX_VIEWPORT_WIDTH + buyMoreRegularsTrans.rect.width / 2,
                RegularSlotsScrollContent.rect.width + VIEWPORT_EXTRA_WIDTH);

            Viewport.sizeDelta = viewportSize;
        }

        private float CalculateDrawerClosePosition()
        {
            return RegularSlotsScrollContent.rect.width + ((RectTransform)BuyMoreSlotsButton.transform).rect.width +
                   BUTTON_MARGIN * 2;
        }
    }
}
