/*
 * Currency views set their amount as a preformatted string. The hard-currency variant adds an
 * observable for clicks on its toggle button.
 */
using MVC;
using UniRx;
using UnityEngine;

namespace CurrencyWidget
{
    public interface ICurrencyViewPresenter : IBaseViewPresenter
    {
        void SetCurrency( string currency );
    }

    public interface IHardCurrencyViewPresenter : ICurrencyViewPresenter
    {
        IObservable<Unit> ToggleButtonClicked { get; }
    }
}
