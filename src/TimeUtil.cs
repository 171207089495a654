using Random = UnityEngine.Random;

public static class TimeUtil
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The server sends times as milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static DateTime UnixTimeToDateTime(long unixTimeMilliseconds)
    {
        return UnixEpoch.AddMilliseconds(unixTimeMilliseconds);
    }

    /// <summary>
    /// A number for a guest's display name: the current date and time (yyMMddHHmmss) followed by
    /// two random digits, so two guests rarely get the same name.
    /// </summary>
    public static long GenRandomDateForDisplayName()
    {
        return long.Parse(DateTime.UtcNow.ToString("yyMMddHHmmss")) * 100 + Random.Range(0, 100);
    }

    /// <summary>
    /// A countdown such as "1h 05m 03s", "4m 09s" or "12s"; without seconds "1h 05m" or "4m".
    /// </summary>
    public static string TimeToString(float seconds, bool showSeconds = true)
    {
        var time = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(seconds)));
        int hours = (int)time.TotalHours;

        if (hours > 0)
        {
            return showSeconds
                ? string.Format("{0}h {1:00}m {2:00}s", hours, time.Minutes, time.Seconds)
                : string.Format("{0}h {1:00}m", hours, time.Minutes);
        }
        if (time.Minutes > 0 || !showSeconds)
        {
            return showSeconds
                ? string.Format("{0}m {1:00}s", time.Minutes, time.Seconds)
                : string.Format("{0}m", Math.Max(1, time.Minutes));
        }
        return string.Format("{0}s", time.Seconds);
    }

    /// <summary>
    /// A duration by its two largest units: "2d 3h", "1h 20m", "1m 30s" or "45s".
    /// </summary>
    public static string UsageTimeToString(float seconds)
    {
        var time = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(seconds)));

        if (time.Days > 0)
        {
            return string.Format("{0}d {1}h", time.Days, time.Hours);
        }
        if (time.Hours > 0)
        {
            return string.Format("{0}h {1}m", time.Hours, time.Minutes);
        }
        if (time.Minutes > 0)
        {
            return time.Seconds > 0 ? string.Format("{0}m {1}s", time.Minutes, time.Seconds) : string.Format("{0}m", time.Minutes);
        }
        return string.Format("{0}s", time.Seconds);
    }

    /// <summary>
    /// The length of a staff contract in seconds.
    /// </summary>
    public static double TimeFromContractLength(ContractLength contractLength)
    {
        switch (contractLength)
        {
            case ContractLength.TwoDays:
                return TimeSpan.FromDays(2).TotalSeconds;
            case ContractLength.ThreeDays:
                return TimeSpan.FromDays(3).TotalSeconds;
#pragma warning disable 618
            case ContractLength.Week:
                return TimeSpan.FromDays(7).TotalSeconds;
            case ContractLength.Month:
                return TimeSpan.FromDays(30).TotalSeconds;
#pragma warning restore 618
            default:
                return TimeSpan.FromDays(1).TotalSeconds;
        }
    }
}
