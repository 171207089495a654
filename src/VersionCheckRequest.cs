/*
 * Asks the server whether this app build may run. It sends the version string, the version code
 * and a fixed IS_SAGA value of 1 in a "VERSION_CHECK" event. VersionIsOK takes the reply's
 * "versionCheck" value and stays false until a successful reply arrives.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class VersionCheckRequest : BaseRequest
{
    public bool VersionIsOK { get; private set; }

    public VersionCheckRequest()
    {
    }

    public IObservable<Unit> Execute(string appVersion, int versionCode)
    {
        new LogEventRequest()
            .SetEventKey("VERSION_CHECK")
            .SetEventAttribute("APP_VERSION", appVersion)
            .SetEventAttribute("APP_VERSION_CODE", versionCode)
            .SetEventAttribute("IS_SAGA", 1)
            .Send(OnResponseCallback);

        return GetSubject();
    }

    protected override void OnSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse)response;
        GSData data = logEventResponse.ScriptData;

        bool? versionCheck = data.GetBoolean("versionCheck");
        VersionIsOK = versionCheck.Value;
    }
}
