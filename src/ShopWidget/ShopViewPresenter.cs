/*
 * Shop window view. It has section tab buttons with highlight dots, a title and unlock counter,
 * and a horizontal scroller of item cards that are pooled on demand. It serves as the data source
 * for a ScrollViewVirtualizationController created in Awake, which shows and hides cards as the
 * content moves. Each card shown is reported through OnItemIndexDisplayed. Scroll moves wait two
 * frames in MEC coroutines and are then animated with DOTween.
 */
using System.Collections.Generic;
using DG.Tweening;
using MEC;
using MVC;
using ScrollViewVirtualization;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace ShopWidget
{
    public class ShopViewPresenter : BaseWindowViewPresenter, IShopViewPresenter, IScrollRectViewPresenter
    {
#region MonoBehaviour
        [SerializeField] private GameObject Base;
        [SerializeField] private Button[] SectionButtons;
        [SerializeField] private Image[] SectionHighlightDots;
        [SerializeField] private ScrollRect ItemScroller;
        [SerializeField] private RectTransform ItemContainer;
        [SerializeField] private GameObject ItemPrefab;
        [SerializeField] private Text SectionTitle;
        [SerializeField] private Text UnlocksText;

        /// <summary>
        /// Cards are added by GetItemAt and never removed; DeactivateAllItems only hides them.
        /// </summary>
        private List<IShopItemViewPresenter> _itemsPool;
        private IUnityService _unityService;
        private IDotHighlightService _dotHighlightService;

        private Subject<int> _onItemDisplayedSubject;

        [SerializeField] private RectTransform Content;
        [SerializeField] private HorizontalLayoutGroup ContentLayoutGroup;
        [SerializeField] private RectTransform ViewPort;

        void Awake()
        {
            _itemsPool = new List<IShopItemViewPresenter>();
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
            _dotHighlightService = Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>();

            _onItemDisplayedSubject = new Subject<int>();

            InitVirtualization();
        }

#endregion

        #region ScrollViewVirtualization::IScrollRectViewPresenter

        /// <summary>
        /// Each get builds a new per-frame stream with its own last x and item count. It emits the
        /// content x only when an update is forced, when the content has moved more than one item
        /// width since the last emission, or when the pool size has changed. With ItemSize 200 and
        /// a last x of 0, x -150 is filtered out and x -250 is emitted.
        /// </summary>
        public IObservable<float> OnScroll
        {
            get {
                var lastFrameX = 0f;
                var lastFrameItemCount = 0;
                return gameObject.UpdateAsObservable()
                   .Select(_ => Content.anchoredPosition.x)
                   .Where(x =>
                   {
                        var scrolled = _forceVirtualizationUpdate || Mathf.Abs(lastFrameX - x) > ItemSize || ItemCount != lastFrameItemCount;
                        // The flag is cleared on the next evaluated frame, so one
                        // ForceScrollVirtualizationUpdate call causes at most one forced emission.
                        _forceVirtualizationUpdate = false;

                        if (scrolled)
                       {
                           lastFrameX = x;
                           lastFrameItemCount = ItemCount;
                       }
                       return scrolled;
                   });
            }
        }

        public float StartMargin { get { return ContentLayoutGroup.padding.left; } }
        public float Spacing { get { return ContentLayoutGroup.spacing; } }
        public float ViewportSize { get { return ViewPort.rect.width; } }
        /// <summary>
        /// The width is read from the prefab's rect, not from the instantiated cards.
        /// </summary>
        public float ItemSize { get { return ((RectTransform) ItemPrefab.transform).rect.width; } }
        public int ItemCount { get { return _itemsPool.Count; } }
        public void ActivateAt(int index, bool activate)
        {
            _itemsPool[index].Activate(activate);

            if (activate)
            {
                // Only activations are reported; deactivations emit nothing.
                _onItemDisplayedSubject.OnNext(index);
            }
        }

        public float GetScrollPositionForItem(int itemIndex)
        {
            // Negative because the content moves left to reveal later cards. With StartMargin 20,
            // ItemSize 200, Spacing 10 and index 3, the result is -(20 + 630) = -650.
            return -(StartMargin + itemIndex * (ItemSize + Spacing));
        }

        #endregion

        #region Implementation of IShopViewPresenter

        public IObservable<ShopSection> OnShopSectionTabButtonClick
        {
            get
            {
                // Button i maps to ShopSection i+1, so the section values run from 1 in button
                // order. SetSectionHighlightDot reverses this with section-1. Each get builds a
                // fresh merged stream.
                var observables = new IObservable<ShopSection>[SectionButtons.Length];
                for (var i = 0; i < SectionButtons.Length; ++i)
                {
                    var index = i + 1;
                    observables[i] = SectionButtons[i].OnClickAsObservable().Select(_ => (ShopSection) index);
                }

                return Observable.Merge(observables);
            }
        }

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        public IShopItemViewPresenter GetItemAt(int index)
        {
            //Instantiate item if we are at capacity
            if (_itemsPool.Count <= index)
            {
                // One card is added per call, so callers fill indices upward from zero, as Focus's
                // loop does.
                _itemsPool.Add(_unityService.InstantiateView<IShopItemViewPresenter>(ItemPrefab, ItemContainer));
            }

            // Every lookup also activates the card, so fetching a card makes it visible.
            _itemsPool[index].SetActive(true);

            return _itemsPool[index];
        }

        public IObservable<int> OnItemIndexDisplayed()
        {
            return _onItemDisplayedSubject;
        }

        public void DeactivateAllItems()
        {
            foreach (var item in _itemsPool)
            {
                item.SetActive(false);
            }
        }

        public void StopInertia()
        {
            ItemScroller.StopMovement();
        }

        public void OpenShopAt(int focusItem)
        {
            Timing.RunCoroutine(OpenShopAtCoroutine(focusItem));
        }

        public void SetShopSection(string title, string unlocked)
        {
            SectionTitle.text = title;
            UnlocksText.text = unlocked;
        }

        public float GetScrollPosition()
        {
            return ItemContainer.anchoredPosition.x;
        }

        public void SetScrollPos(float scrollRectPos)
        {
            Timing.RunCoroutine(SetScrollPosition(scrollRectPos));
        }

        public void SetSectionHighlightDot(ShopSection section, DotHighlightState state)
        {
            // Uses the same 1-based section numbering as the tab buttons.
            var dot = SectionHighlightDots[(int)section - 1];

            _dotHighlightService.SetHighlight(dot, state);
        }

        /// <summary>
        /// Set by ForceScrollVirtualizationUpdate and consumed by the OnScroll filter.
        /// </summary>
        bool _forceVirtualizationUpdate = false;
        public void ForceScrollVirtualizationUpdate()
        {
            _forceVirtualizationUpdate = true;
        }

        #endregion

        #region Coroutine/Helper Functions

        private IEnumerator<float> OpenShopAtCoroutine(int index)
        {
            // Waits two frames before moving, giving the layout time to rebuild after Focus
            // reactivates the cards.
            yield return Timing.WaitForOneFrame;
            yield return Timing.WaitForOneFrame;

            var pos = GetScrollPositionForItem(index);
            SetScrollPositionDirectly(pos);
        }

        private IEnumerator<float> SetScrollPosition(float scrollRectPos)
        {
            yield return Timing.WaitForOneFrame;
            yield return Timing.WaitForOneFrame;

            SetScrollPositionDirectly(scrollRectPos);
        }

        private void SetScrollPositionDirectly(float pos)
        {
            // A 0.2-second DOTween move with snapping on. SetUpdate(true) runs it on unscaled
            // time, so it still plays when Time.timeScale is 0.
            ItemContainer
                .DOAnchorPos(new Vector3(pos, ItemContainer.anchoredPosition.y), .2f, true)
                .SetUpdate(true);
        }

#endregion

        #region Private - ScrollViewVirtualization

        private void InitVirtualization()
        {
            // The controller is given this presenter as its IScrollRectViewPresenter.
            var controller = new ScrollViewVirtualizationController(this);
        }
        #endregion
    }
}
