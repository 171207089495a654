/// <summary>
/// Consumable kinds, with None at zero for no consumable, then seven effects.
/// </summary>
public enum ConsumableType
{
    None = 0,
    LowerPrices = 1,
    InternshipDays = 2,
    Exclusivity = 3,
    DrinksDiscount = 4,
    FreeCarCharging = 5,
    GraveyardShift = 6,
    OlympicCertification = 7,
}
