using System.Globalization;

/// <summary>
/// Short currency text: amounts below a thousand in full, larger ones in thousands (K), millions
/// (M), billions (B) or trillions (T) with up to the given number of decimals. The number and the
/// suffix are separated by a space, so an amount without a suffix ends in a space.
/// </summary>
public static class CurrencyFormatter
{
    private static readonly string[] Suffixes = { "", "K", "M", "B", "T" };

    public static string CurrencyToString(long amount, int decimals = 2)
    {
        double value = amount;
        int suffix = 0;
        while (System.Math.Abs(value) >= 1000 && suffix < Suffixes.Length - 1)
        {
            value /= 1000;
            suffix++;
        }

        string format = decimals > 0 ? "0." + new string('#', decimals) : "0";
        return value.ToString(format, CultureInfo.InvariantCulture) + " " + Suffixes[suffix];
    }
}
