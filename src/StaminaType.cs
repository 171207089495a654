/// <summary>
/// Stamina tiers Type0 to Type5, where Max is an alias that shares Type5's value of 5.
/// </summary>
public enum StaminaType
{
    Type0,
    Type1,
    Type2,
    Type3,
    Type4,
    Type5,
    Max = Type5
}
