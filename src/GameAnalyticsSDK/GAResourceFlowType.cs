/*
 * Direction of an analytics resource flow: Undefined, Source or Sink.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink
    }
}
