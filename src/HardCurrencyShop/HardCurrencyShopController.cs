/*
 * Each time the window opens, the cards are rebuilt from the model and their buy buttons are
 * subscribed again; the close button only clears the shared window flag.
 */
using UniRx;
using UnityEngine;
using MVC;

namespace HardCurrencyShop {
  /// <summary>
  /// Registered as a service. Opening the gem shop window lists the store's gem chests; a card's
  /// buy button starts that chest's in-app purchase.
  /// </summary>
  public class HardCurrencyShopController : IService {

    public HardCurrencyShopController(IHardCurrencyShopViewPresenter viewPresenter) {
      var inAppPurchaseService = Singleton<ServiceLocator>.Instance.GetService<IInAppPurchaseService>();
      IHardCurrencyShopModel model = new HardCurrencyShopModel();
      var isOpen = Singleton<ServiceLocator>.Instance.GetService<IWindowService>().GetWindowStatus(WindowType.GemShop);
      // Holds the buy-button subscriptions of the cards now shown. It is cleared on every open or
      // close, so a reused card never gets a second purchase handler.
      var itemDisposables = new CompositeDisposable();
      itemDisposables.AddTo(viewPresenter);

      viewPresenter.OnCloseButtonClicked()
        .Subscribe(_ => isOpen.Value = false)
        .AddTo(viewPresenter);

      // With no Skip here, the first value delivered at subscription already opens or closes the
      // window and fills the cards when open.
      isOpen
        .Subscribe(open => {
          viewPresenter.Open(open);
          itemDisposables.Clear();
          if (!open) {
            return;
          }

          var items = model.GetHCItems();
          for (int i = 0; i < items.Length; i++) {
            // The loop-local copy gives each purchase lambda its own item.
            var item = items[i];
            var itemViewPresenter = viewPresenter.GetItemAt(i);
            // The amount is formatted with default arguments, then trimmed of surrounding
            // whitespace.
            itemViewPresenter.InitItem(item.Name, item.Icon, item.Cost, CurrencyFormatter.CurrencyToString(item.HardCurrencyToGain).Trim(), item.Description);
            if (item.BonusHardCurrency > 0) {
              itemViewPresenter.ShowBonus(string.Format("+{0}", item.BonusHardCurrency));
            }

            itemViewPresenter.OnPurchaseButtonClicked
              .Subscribe(_ => inAppPurchaseService.Purchase(item.ID))
              .AddTo(itemDisposables);
          }
        })
        .AddTo(viewPresenter);
    }
  }
}
