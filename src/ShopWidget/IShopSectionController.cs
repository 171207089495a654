/*
 * Per-section shop contract: focus, optionally on an item index, unfocus, and item lookup by
 * index.
 */
using UnityEngine;

namespace ShopWidget
{
    public interface IShopSectionController
    {
        void Focus(int focusItem = -1);
        void Unfocus();
        IPurchasable GetItemAt(int index);
    }
}
