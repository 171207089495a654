/*
 * Room asset filled from CSV columns, whose purchase data is read through IPurchasable.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Room", menuName = "Entity/Room")]
public class Room : Entity, IPurchasable
{
    [FromCSV("description", Importer = typeof(StringImporter))]
    public string Description;

    /// <summary>
    /// Nested columns are read into PurchasableEntityData.
    /// </summary>
    [FromCSV(NestedObject = true)] public PurchasableEntityData Purchasable;

    [FromCSV("restriction", Importer = typeof(EnumImporter))]
    public RoomRestriction Restriction;

    [FromCSV("data", Importer = typeof(RoomDataImporter))]
    public RoomData RoomData;

    public PurchasableEntityData GetPurchasable()
    {
        return Purchasable;
    }
}
