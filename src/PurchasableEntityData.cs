/*
 * Unlock level, coin and gem costs and an image for one purchasable entity.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class PurchasableEntityData
{
    [FromCSV("level unlocked", Importer = typeof(IntImporter))]
    public int LevelUnlocked;
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old name Cost; the cost column is read
    /// twice, once by each cost importer.
    /// </summary>
    [FormerlySerializedAs("Cost")]
    [FromCSV("cost to buy", Importer = typeof(CoinCostImporter))]
    public int CoinsCost;
    [FromCSV("cost to buy", Importer = typeof(GemCostImporter))]
    public int GemsCost;
    public Sprite Image;
}
