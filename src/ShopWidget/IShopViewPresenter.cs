/*
 * Shop window contract that is also a scroll rect view for virtualization. It reports tab clicks
 * as ShopSection values and streams which item index is displayed. It hands out item views by
 * index, and lets callers read, set and stop the scroll. It sets the section title, unlock text
 * and per-section highlight dots. ForceScrollVirtualizationUpdate refreshes item views without a
 * scroll.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace ShopWidget
{
    public interface IShopViewPresenter : MVC.IBaseWindowViewPresenter, ScrollViewVirtualization.IScrollRectViewPresenter
    {
        IObservable<ShopSection> OnShopSectionTabButtonClick { get; }

        IShopItemViewPresenter GetItemAt(int index);
        IObservable<int> OnItemIndexDisplayed();

        float GetScrollPosition();
        void SetScrollPos(float scrollRectPos);
        void Open(bool shouldOpen);
        void OpenShopAt(int focusItem);
        void SetShopSection(string title, string unlocked);
        void DeactivateAllItems();
        void StopInertia();
        void SetSectionHighlightDot(ShopSection section, DotHighlightState state);

        void ForceScrollVirtualizationUpdate();
    }
}
