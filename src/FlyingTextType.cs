/// <summary>
/// Kinds of floating text: retention, decoration bonus, per-stat XP gains, coins, crowns, XP.
/// </summary>
public enum FlyingTextType
{
    FurnitureRetention = 0,
    DecorationBonus = 1,
    StrengthXpGain = 2,
    SpeedXpGain = 3,
    BeautyXpGain = 4,
    Coins = 5,
    Crowns = 6,
    Xp = 7,
}
