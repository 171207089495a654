/*
 * Abstract purchasable entity with rush-hour and dirt-day flags and a type; subclasses supply the
 * description and purchase data.
 */
using UnityEngine;

public abstract class ManagerOfficePurchasable : Entity, IPurchasable
{
    public bool OnlyRushHourEnabled;
    public bool OnlyDirtDayEnabled;
    public ManagerOfficePurchasableType Type;

    public abstract string GetDescription();
    
    public abstract PurchasableEntityData GetPurchasable();
}
