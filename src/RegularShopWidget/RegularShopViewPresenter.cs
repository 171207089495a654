/*
 * Keeps a growing pool of item views for a shop window. A view is created from the prefab under
 * the container the first time its index is requested and is reused after that. Open toggles the
 * base object. DisableAllItemViewPresenters hides every pooled view without destroying it.
 */
using System.Collections.Generic;
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace RegularShopWidget
{
    public class RegularShopViewPresenter : BaseWindowViewPresenter, IRegularShopViewPresenter
    {
        [SerializeField]
        private GameObject Base;

        [SerializeField]
        private ScrollRect ItemScroller;

        [SerializeField]
        private RectTransform ItemContainer;

        [SerializeField]
        private GameObject ItemPrefab;

        private List<IRegularItemViewPresenter> _itemsPool;
        private IUnityService _unityService;

        public IRegularItemViewPresenter GetRegularItemViewPresenterAt(int index)
        {
            // Only one view is added per call, so indexes must be asked for in order. With an
            // empty pool, asking for index 3 adds a single view and then reads past the end.
            if (_itemsPool.Count <= index)
            {
                _itemsPool.Add(
                    _unityService.InstantiateView<IRegularItemViewPresenter>(ItemPrefab, ItemContainer));
            }

            return _itemsPool[index];
        }

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        public void DisableAllItemViewPresenters()
        {
            _itemsPool.ForEach(vp => { vp.SetActive(false); });
        }

        /// <summary>
        /// The pool and service are created here, so no other member may run before Awake.
        /// </summary>
        private void Awake()
        {
            _itemsPool = new List<IRegularItemViewPresenter>();

            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
        }
    }
}
