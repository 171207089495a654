/*
 * Customer visit service. It holds reactive collections of regulars and customers, and reactive
 * values for the maximum customers, total speed-ups and bubble flags. It spawns a specific regular
 * from name, sex, stats, shop data, stamina tier and optional visuals, and retires a regular by
 * name.
 */
using System.Collections.Generic;
using UniRx;

public interface IVisitDirectorService : IService
{
    ReactiveCollection<RegularCustomer> RegularCustomers { get; }
    /// <summary>
    /// Unlike the active collections, retired regulars are a plain List with no change
    /// notifications.
    /// </summary>
    List<RegularCustomer> RetiredRegularCustomers { get; }
    ReactiveCollection<Customer> Customers { get; }
    ReactiveProperty<int> MaxCustomers { get; }
    ReactiveProperty<int> TotalSpeedUps { get; }

    /// <summary>
    /// charVisualData is optional and defaults to null.
    /// </summary>
    RegularCustomer SpawnSpecificRegular( string Name, CustomerSex sex, RegularStats stats, RegularMetaData regularShopData, StaminaType staminaType, CharacterVisualData charVisualData = null );
    void RetireRegular( string name );
    ReactiveProperty<bool> IsTheFirstSpeedupEnabled { get; }
    bool HasReachedMaxRegulars { get; }
    ReactiveProperty<bool> WantFurnitureBubbleAppeared { get; }
    ReactiveProperty<bool> AreComicsBubblesShown { get; }
}
