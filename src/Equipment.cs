/*
 * Physical entity with purchase and use data plus an animation trigger name; GetPurchasable
 * returns the Purchasable field.
 */
using UnityEngine;

public class Equipment : PhysicalEntity, IPurchasable
{
    [FromCSV(NestedObject = true)]
    public PurchasableEntityData Purchasable;

    [FromCSV(NestedObject = true)]
    public UsableEntityData Usable;

    public string AnimationTrigger;

    public PurchasableEntityData GetPurchasable()
    {
        return Purchasable;
    }
}
