/*
 * View contract for one regular's slot in the drawer: it can be enabled or hidden, shows a
 * portrait, a name and an injury state, and streams selection clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace RegularCustomerSelectionButton
{
    public interface IRegularSlotViewPresenter : MVC.IBaseViewPresenter
    {
        void Enable(bool enable);
        IObservable<Unit> OnSelected { get; }
        void SetPortrait(Sprite sprite);
        void SetName(string text);
        void SetInjured(bool injured);
        Image HighlightDot { get; }
    }
}
