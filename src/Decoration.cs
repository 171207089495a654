/*
 * Placeable decoration with purchase data, a type, bonus, range and a limitation. When the
 * limitation is a medal, placing the decoration reserves that medal for display through the medals
 * service and removing it returns the medal; other limitations make both callbacks do nothing.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Decoration", menuName = "Entity/Decoration")]
public class Decoration : PhysicalEntity, IPurchasable
{
    [FromCSV(NestedObject = true)]
    public PurchasableEntityData Purchasable;
    
    [FromCSV("type", Importer = typeof(EnumImporter))]
    public DecorationType Type;
    
    [FromCSV("bonus", Importer = typeof(IntImporter))]
    public int Bonus;
    
    [FromCSV("range", Importer = typeof(IntImporter))]
    public int Range;
    
    [FromCSV("limited", Importer = typeof(EnumImporter))]
    public DecorationLimitation Limitation;

    public PurchasableEntityData GetPurchasable()
    {
        return Purchasable;
    }
    
    /// <summary>
    /// Both switches list the same three medal cases, so each reservation made on placement is
    /// matched by a return of the same medal on removal.
    /// </summary>
    public void OnEntityPlaced()
    {
        switch (Limitation)
        {
            case DecorationLimitation.BronzeMedal:
            case DecorationLimitation.SilverMedal:
            case DecorationLimitation.GoldMedal:
                var medalsService = Singleton<ServiceLocator>.Instance.GetService<IMedalsService>();
                medalsService.ReserveForDisplay(Limitation.ToMedal());
                break;
        }
    }

    public void OnEntityRemoved()
    {
        switch (Limitation)
        {
            case DecorationLimitation.BronzeMedal:
            case DecorationLimitation.SilverMedal:
            case DecorationLimitation.GoldMedal:
                var medalsService = Singleton<ServiceLocator>.Instance.GetService<IMedalsService>();
                medalsService.ReturnFromDisplay(Limitation.ToMedal());
                break;
        }
    }
}
