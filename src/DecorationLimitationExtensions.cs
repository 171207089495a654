/// <summary>
/// Maps the three medal limitations to the matching Medal and every other limitation to Medal.None;
/// Decoration and the shop dots use this to find medal decorations.
/// </summary>
public static class DecorationLimitationExtensions
{
    public static Medal ToMedal(this DecorationLimitation limitation)
    {
        switch (limitation)
        {
            case DecorationLimitation.BronzeMedal:
                return Medal.Bronze;
            case DecorationLimitation.SilverMedal:
                return Medal.Silver;
            case DecorationLimitation.GoldMedal:
                return Medal.Gold;
            default:
                return Medal.None;
        }
    }
}
