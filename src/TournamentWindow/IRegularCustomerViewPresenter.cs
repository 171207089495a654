/*
 * View contract for one regular in the tournament list: a click stream, selected and grayed-out
 * flags, the name, stats as text, the portrait and the injury state.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace TournamentWindow
{
    public interface IRegularCustomerViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<Unit> OnClicked();
        void SetSelected(bool selected);
        void SetGrayedout(bool enabled);
        void SetName(string name);
        void SetStrength(string text);
        void SetSpeed(string text);
        void SetBeauty(string text);
        void SetPortrait(Sprite portrait);
        void SetInjured(bool injured);
    }
}
