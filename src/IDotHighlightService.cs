/*
 * Notification dot contract: a reactive DotHighlightState for each of four shop sections, a stream
 * pairing window types with states, and per-item shop highlight data. ShopItemSeen takes names
 * seen in one shop section, a single item's state can be set by name, and SetHighlight renders a
 * state onto a UI Image. It carries init, late-init and destroy hooks.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public interface IDotHighlightService : IService, IInitializable, ILateInitializable, IDestroyable
{
    ReactiveProperty<DotHighlightState> EquipmentSectionState
    {
        get;
    }

    ReactiveProperty<DotHighlightState> FurnitureSectionState
    {
        get;
    }

    ReactiveProperty<DotHighlightState> DecorationSectionState
    {
        get;
    }

    ReactiveProperty<DotHighlightState> ManagerSectionState
    {
        get;
    }

    IObservable<Tuple<WindowType, DotHighlightState>> OnWindowTypeStateChange();

    List<ShopDotHighlightData> ShopDotHighlightData
    {
        get;
    }

    void ShopItemSeen(List<string> seenEntities, ShopWidget.ShopSection shopSection);
    void UpdateShopHighlightStateOfSpecificItem(string itemName, DotHighlightState state);
    void SetHighlight(Image notificationDot, DotHighlightState state);
}
