/*
 * Pushes each gem count from the model into the view as formatted text; the subscription is added
 * to the view presenter through AddTo.
 */
using UniRx;

namespace CurrencyWidget {
  public class HardCurrencyController {

    public HardCurrencyController(ICurrencyViewPresenter viewPresenter) {
      var model = new HardCurrencyModel();
      model.Currency.Subscribe(p => {
        viewPresenter.SetCurrency(CurrencyFormatter.CurrencyToString (p, 1));
      }).AddTo(viewPresenter);
    }
  }
}
