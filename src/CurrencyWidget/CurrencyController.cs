/*
 * Connects the coin balance to the currency view. The model's reactive property emits the current
 * balance on subscribe and again on every change. Each value is formatted to a string and pushed
 * to the view, and the subscription is registered on the view presenter through AddTo.
 */
namespace CurrencyWidget
{
    using UnityEngine;
    using MVC;
    using UniRx;

    public class CurrencyController
    {
        public CurrencyController(ICurrencyViewPresenter viewPresenter)
        {
            var model = new CurrencyModel();
            model.Currency.Subscribe(p => {
                viewPresenter.SetCurrency(CurrencyFormatter.CurrencyToString(p)); 
            }).AddTo(viewPresenter);
        }
    }
}
