/// <summary>
/// Decoration limit levels: none at zero, then bronze, silver and gold medals.
/// </summary>
public enum DecorationLimitation
{
    None = 0,
    BronzeMedal = 1,
    SilverMedal = 2,
    GoldMedal = 3,
}
