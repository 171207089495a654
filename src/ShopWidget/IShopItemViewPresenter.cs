/*
 * View contract for one shop item in the virtualized list. It streams purchase clicks and takes a
 * price text flagged for gems and for enough currency. It also sets the name, the icon, and a lock
 * with optional unlock text. Property rows are emptied with ClearItemProperties and then added one
 * at a time, each with a PropertyType, an icon, a text and an optional tint. A highlight dot
 * completes the item.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace ShopWidget
{
    public interface IShopItemViewPresenter : MVC.IBaseViewPresenter, ScrollViewVirtualization.IScrollItemViewPresenter
    {
        void SetActive(bool active);

        IObservable<Unit> PurchaseButtonClicked { get; }
        void SetItemPriceText(string text, bool isGems, bool hasEnoughCurrency);
        void SetItemNameText(string text);
        void SetItemIcon(Sprite sprite);
        void SetItemLocked(bool isLocked, string unlockText = "");
        void ClearItemProperties();
        void InstantiateItemProperty(PropertyType type, Sprite icon, string text, Color? colorization = null);
        void SetHighlightDot(DotHighlightState state);
    }
}
