using UniRx;
using UnityEngine;
using MVC;

namespace HardCurrencyShop {
  /// <summary>
  /// Registered as a service; the view presenter argument is not stored.
  /// </summary>
  public class HardCurrencyShopController : IService {

    public HardCurrencyShopController(IHardCurrencyShopViewPresenter viewPresenter) {
    }
  }
}
