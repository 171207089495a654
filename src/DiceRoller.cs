using System.Text.RegularExpressions;
using Random = UnityEngine.Random;

/// <summary>
/// Rolls dice written as "NdM" with an optional "+K" or "-K", e.g. "2d20" sums two rolls of 1 to 20
/// and "2d20-21" moves that sum to -19..19.
/// </summary>
public static class DiceRoller
{
    static readonly Regex Notation = new Regex(@"^\s*(\d+)d(\d+)\s*([+-]\s*\d+)?\s*$");

    public static int Roll(string dice)
    {
        var match = Notation.Match(dice);
        if (!match.Success)
        {
            throw new ArgumentException("Not a dice roll: " + dice);
        }

        var count = int.Parse(match.Groups[1].Value);
        var sides = int.Parse(match.Groups[2].Value);
        var total = match.Groups[3].Success ? int.Parse(match.Groups[3].Value.Replace(" ", "")) : 0;
        for (var i = 0; i < count; i++)
        {
            total += Random.Range(1, sides + 1);
        }

        return total;
    }
}
