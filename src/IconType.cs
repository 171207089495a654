/// <summary>
/// Icon kinds for currencies, staff, stats, sexes and others, numbered from Coins at 0 in
/// declaration order.
/// </summary>
public enum IconType
{
    Coins,
    Crowns,
    Staff,
    HardCurrency,
    GoToCommand,
    Timer,
    Retention,
    DecorationRadius,
    Male,
    Female,
    Strength,
    Speed,
    Beauty,
    XPIcon,
    Strain,
    MysteryMan
}
