/*
 * Acts as the window view for the hard currency shop and keeps a pool of product cards under a
 * container; the pool only grows. Awake creates the pool and fetches the instantiation service, so
 * GetItemAt needs Awake to have run first.
 */
using System.Collections.Generic;
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace HardCurrencyShop {
  public class HardCurrencyShopViewPresenter : BaseWindowViewPresenter, IHardCurrencyShopViewPresenter {

    [SerializeField] GameObject Base;
    [SerializeField] RectTransform ItemContainer;
    [SerializeField] GameObject    ItemPrefab;

    private List<IHardCurrencyItemViewPresenter> _itemsPool;
    IUnityService _unityService;
    
    public void Open (bool shouldOpen) {
      Base.SetActive (shouldOpen);
    } 

    /// <summary>
    /// Adds one card only when index equals the pool size; a pool of 2 asked for index 2 creates a
    /// third card. Callers must therefore pass indices no larger than the current count.
    /// </summary>
    public IHardCurrencyItemViewPresenter GetItemAt(int index) {
      if (_itemsPool.Count <= index) {
        _itemsPool.Add(_unityService.InstantiateView<IHardCurrencyItemViewPresenter>(ItemPrefab, ItemContainer));
      }

      _itemsPool[index].SetActive (true);
      return _itemsPool[index];
    }

    public void DeactivateAllItems() {
      foreach (var item in _itemsPool) {
        item.SetActive (false);
      }
    }

    void Awake () {
      _itemsPool = new List<IHardCurrencyItemViewPresenter> ();
      _unityService = Singleton<ServiceLocator> .Instance .GetService<IUnityService> ();
    }
  }
}
