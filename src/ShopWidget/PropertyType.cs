/*
 * Kinds of property row that a shop item can show.
 */
namespace ShopWidget
{
    /// <summary>
    /// Values are explicit, so reordering the members leaves each number unchanged.
    /// </summary>
    public enum PropertyType
    {
        UsageTime = 5,
        CoinsEarned = 0,
        RetentionPercent = 6,
        DecorationBonus = 1,
        DecorationRadius = 7,
        Flavor = -1,
        StaminaSpent = -2,
        StaminaRestored = -3,
        Description = -4,
        CompetitionStat = -5,
        DecorationType = -6
    }
}
