/*
 * Analytics progression status: Undefined at 0, then Start, Complete and Fail.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }
}
