/*
 * Asks the server, through a CHECK_REPORT_PULL log event, whether this client should send an issue
 * report, and stores the answer in ShouldAutoReport.
 */
using System;
using UniRx;
using UnityEngine;

public class CheckReportPullRequest : BaseRequest
{
    public bool ShouldAutoReport { get; private set; }

    public CheckReportPullRequest()
    {
    }

    public IObservable<Unit> Execute()
    {
        new GameSparks.Api.Requests.LogEventRequest()
                   .SetEventKey("CHECK_REPORT_PULL")
               .Send(OnResponseCallback);
        return GetSubject();
    }

    protected override void OnSuccess(GameSparks.Core.GSTypedResponse response)
    {
        var newResponse = (GameSparks.Api.Responses.LogEventResponse)response;
        var responseData = newResponse.ScriptData;
        var shouldPullReport = responseData.GetBoolean("shouldPullReport");
        // The flag is nullable; when the script data lacks it, ShouldAutoReport keeps its previous
        // value, which is false before any answer.
        if (shouldPullReport != null)
        {
            ShouldAutoReport = shouldPullReport.Value;
        }
    }
}
