/*
 * Manager office entity whose description and purchase data are plain inspector fields; TextArea
 * shows the description in a box of one to five lines.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ManagerOfficeEntity", menuName = "Entity/SinglePurchasable")]
public class SinglePurchasable : ManagerOfficePurchasable, IPurchasable
{
    [TextArea(1, 5)]
    public string Description;
    public PurchasableEntityData Purchasable;
    
    public override string GetDescription()
    {
        return Description;
    }

    public override PurchasableEntityData GetPurchasable()
    {
        return Purchasable;
    }
}
