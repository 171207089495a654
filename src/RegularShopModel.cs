/*
 * Card data for one regular, either offered in the shop or already hired. Only `IsHired` and the
 * cached `Portrait` can change after construction.
 */
using UnityEngine;

public class RegularShopModel
{
    public readonly string ID;
    public readonly string DisplayName;
    public readonly CustomerSex CustomerSex;
    public readonly RegularStats RegularStats;
    public readonly int Cost;
    public readonly int Stars;
    public readonly int LevelUnlock;
    public readonly CharacterVisualData CharVisualData;
    public readonly bool ShouldUseCharacterCreator;

    public bool IsHired { get; set; }

    public Sprite Portrait { get; set; }

    /// <summary>
    /// The parameter order differs from the field order: `isHired` comes between `stars` and
    /// `levelUnlock`.
    /// </summary>
    public RegularShopModel(string id, string displayName, CustomerSex customerSex, RegularStats regularStats, int cost, int stars, bool isHired, int levelUnlock, CharacterVisualData charVisualData, bool shouldUseCharacterCreator)
    {
        ID = id;
        DisplayName = displayName;
        CustomerSex = customerSex;
        RegularStats = regularStats;
        Cost = cost;
        Stars = stars;
        IsHired = isHired;
        LevelUnlock = levelUnlock;
        CharVisualData = charVisualData;
        ShouldUseCharacterCreator = shouldUseCharacterCreator;
    }
}
