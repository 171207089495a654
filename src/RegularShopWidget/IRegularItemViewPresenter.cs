/*
 * View contract for one regular's entry in the regular shop list. It can also serve as a
 * virtualized scroll item. It has a single click stream for the attract or retire button. Its
 * setters cover the name, icon, cost, stars, hired, locked and VIP states, and whether the player
 * has the currency.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace RegularShopWidget
{
    public interface IRegularItemViewPresenter : MVC.IBaseViewPresenter, ScrollViewVirtualization.IScrollItemViewPresenter
    {
        IObservable<Unit> OnAttractRetireButtonClicked();

        void SetActive(bool active);
        void SetDisplayName(string name);
        void SetIcon(Sprite icon);
        void SetCostIcon(Sprite sprite, bool isVip);
        void SetCost(string cost);
        void SetStars(int stars);
        void SetVip(bool isVip);
        void SetHired(bool isHired, bool isVip);
        void SetLocked(string text);
        void EnableButton(bool button);
        void SetUnlocked();
        void SetHasCurrency(bool hasCoins, bool isVip);
    }
}
