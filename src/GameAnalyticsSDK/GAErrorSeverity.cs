/*
 * Analytics error severity levels, with Undefined at 0 followed by Debug through Critical.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}
