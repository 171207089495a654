/*
 * View contract for one queued command row: a text with an optional sprite, an icon tint, a cancel
 * button toggle, and a stream of cancel clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace RegularCustomerSelectionWidget
{
    public interface ICommandViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<Unit> OnCancelCommandButtonClicked { get; }
        void SetData(string text, Sprite image = null);
        void SetIconColor(Color color);
        void IsCancelButtonEnabled(bool enabled);
    }
}
