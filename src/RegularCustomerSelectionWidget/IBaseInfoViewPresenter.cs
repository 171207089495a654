/*
 * View contract for the selected regular's header: it sets the portrait and name and streams
 * clicks on the bio, close and gym buttons. The gym stream is a method rather than a property.
 */
using System;
using UnityEngine;
using UniRx;

namespace RegularCustomerSelectionWidget
{
    public interface IBaseInfoViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<Unit> OnViewBioButtonClicked { get; }
        IObservable<Unit> OnCloseButtonClicked { get; }
        IObservable<Unit> OnGymButtonClicked();
        void SetPortrait(Sprite sprite);
        void SetName(string text);
    }
}
