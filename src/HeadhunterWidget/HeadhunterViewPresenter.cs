/*
 * Unity view for the headhunter window: it toggles the window root, pools card views under the
 * scroll container, and exposes button and scroll streams for the controller. Opening hides every
 * pooled card, and the controller then reactivates the cards it needs by index.
 */
using System.Collections.Generic;
using MVC;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace HeadhunterWidget
{
    public class HeadhunterViewPresenter : BaseWindowViewPresenter, IHeadhunterViewPresenter
    {
        [SerializeField] private GameObject Base;

        [SerializeField] private Button HeadhunterPageButton;
        [SerializeField] private Button ItemContainerButton;

        [SerializeField] private ScrollRect ItemScroller;
        [SerializeField] private RectTransform ItemContainer;
        [SerializeField] private GameObject ItemPrefab;

        private IUnityService _unityService;
        List<IStaffItemViewPresenter> _itemsPool;
        
        public IObservable<Unit> CloseActiveItemButtonClicked => 
            Observable.Merge(
                HeadhunterPageButton.OnClickAsObservable(),
                ItemContainerButton.OnClickAsObservable());

        public IObservable<float> OnScroll
        {
            get
            {
                // Each read of OnScroll creates a new stream with its own lastFrameX starting at
                // 0. It emits only when the container's x has moved more than 1 unit from the last
                // emitted x: from 0, a value of 0.5 is ignored, while 1.5 emits and becomes the
                // new baseline.
                var lastFrameX = 0f;
                return this.UpdateAsObservable()
                    .Select(_ => ItemContainer.anchoredPosition.x)
                    .Where(x =>
                    {
                        var scrollChanged = lastFrameX != x && Mathf.Abs(lastFrameX - x) > 1f;
                        
                        if (scrollChanged)
                        {
                            lastFrameX = x;
                        }

                        return scrollChanged;
                    });
            }
        }

        private void Awake()
        {
            _itemsPool = new List<IStaffItemViewPresenter>();
            _unityService = ServiceLocator.Instance.GetService<IUnityService>();
        }

        public IStaffItemViewPresenter GetItemAt(int index)
        {
            // The pool grows by one per call, so indices must be requested in rising order. Every
            // returned item is made active.
            if (_itemsPool.Count <= index)
            {
                _itemsPool.Add(_unityService.InstantiateView<IStaffItemViewPresenter>(ItemPrefab, ItemContainer));
            }
            _itemsPool[index].SetActive(true);
            return _itemsPool[index];
        }

        public void CloseMainWindow()
        {
            Base.SetActive(false);
        }

        public void OpenMainWindow()
        {
            // Cards the next population does not request stay hidden.
            foreach (var item in _itemsPool)
            {
                item.SetActive(false);
            }
            Base.SetActive(true);
        }
    }
}
