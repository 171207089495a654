/*
 * One gem shop entry. InitItem fills the title, icon, price, gained amount and description in one
 * call, and ShowBonus adds bonus text. Purchase clicks arrive through an observable, and SetActive
 * toggles the entry.
 */
using MVC;
using UniRx;
using UnityEngine;

namespace HardCurrencyShop
{
    public interface IHardCurrencyItemViewPresenter : IBaseViewPresenter
    {
        void InitItem( string Title, Sprite icon, string price, string currencyGained, string description );
        void ShowBonus( string bonus );
        IObservable<Unit> OnPurchaseButtonClicked { get; }
        void SetActive( bool shouldEnable );
    }
}
