/*
 * Reads the server's clock with a "GET_SERVER_TIME" log event and converts its Unix time into a
 * DateTime in ServerTime. If the reply has no "time" value, ServerTime keeps its previous value,
 * which is default(DateTime) if it was never set.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class GetServerTimeRequest : BaseRequest
{
    public DateTime ServerTime { get; set; }

    public IObservable<Unit> Execute()
    {
        new LogEventRequest()
            .SetEventKey("GET_SERVER_TIME")
            .Send(OnResponseCallback);
             
        return GetSubject();
    }

    protected override void OnSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse) response;
        var data = logEventResponse.ScriptData;
        
        long? time = data.GetLong("time");
        if (time != null)
        {
            ServerTime = TimeUtil.UnixTimeToDateTime(time.Value);
            
            Debug.LogFormat("#Requests# ServerTime {0}", ServerTime);
        }
    }
}
