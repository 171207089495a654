/*
 * Sends a FORCE_FEATURES event whose FEATURE attribute holds the rushhour and dirtday flags. Only
 * the base class's error handling and completion signal apply, since nothing is read from a
 * successful answer.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using UniRx;

public class ForceFeaturesRequest : BaseRequest
{
    public ForceFeaturesRequest()
    {
    }

    public IObservable<Unit> Execute(bool rushHour, bool dirtDay)
    {
        var attribute = new GSRequestData();
        attribute.AddBoolean("rushhour", rushHour);
        attribute.AddBoolean("dirtday", dirtDay);

        new LogEventRequest()
            .SetEventKey("FORCE_FEATURES")
            .SetEventAttribute("FEATURE", attribute)
            .Send(OnResponseCallback);

        return GetSubject();
    }
}
