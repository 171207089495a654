/*
 * View contract for the regulars drawer button. It streams clicks on the main button and the buy
 * button, opens or closes the drawer, and hands out slot views by index. A caller rebuilding the
 * drawer can disable every slot view and then request one slot view per index.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace RegularCustomerSelectionButton
{
    public interface IRegularCustomerSelectionButtonViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<Unit> OnRegularButtonClicked { get; }
        IObservable<Unit> OnBuyRegularButtonClicked { get; }

        void DisableAllRegularSlotViewPresenters();
        IRegularSlotViewPresenter GetOrInstantiateRegularSlotViewPresenterAt(int index);
        void UpdateBuyRegularButtonPosition();
        void OpenCloseDrawer(bool open);
        Image HighlightDot { get; }
    }
}
