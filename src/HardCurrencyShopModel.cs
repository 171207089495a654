/// <summary>
/// Returns the in-app purchase service's products, looking the service up on each call.
/// </summary>
public class HardCurrencyShopModel : IHardCurrencyShopModel
{

  public HardCurrencyItem[] GetHCItems()
  {
    return Singleton<ServiceLocator>.Instance.GetService<IInAppPurchaseService>().GetProducts();
  }
}
