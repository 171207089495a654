/*
 * Fetches the gems service once, when constructed, and exposes that service's reactive gem count
 * as it is, so subscribers watch the service's own property.
 */
using UniRx;

namespace CurrencyWidget {
  public class HardCurrencyModel {

    private IGemsService _gemsService;

    public HardCurrencyModel() {
      _gemsService = Singleton<ServiceLocator>.Instance.GetService<IGemsService>();
    }

    public ReactiveProperty<int> Currency {
      get { return _gemsService.Gems; }
    }
  }
}
