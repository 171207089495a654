/*
 * Runs the base install steps first, then builds the shop controller from the scene's view
 * presenter and registers it with the service locator so other code can fetch it.
 */
using MVC;
using UnityEngine;

namespace HardCurrencyShop
{
  public class HardCurrencyShopInstaller : Installer<HardCurrencyShopController>
  {
    [SerializeField]
    private HardCurrencyShopViewPresenter HardCurrencyShopViewPresenter;
    
    protected override void Install ()
    {
      base.Install ();
      _controller = new HardCurrencyShopController (HardCurrencyShopViewPresenter);
      Singleton<ServiceLocator> .Instance .RegisterService (_controller);
    }
  }
}
