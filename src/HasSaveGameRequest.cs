/*
 * Asks the server with "HAS_SAVEGAME" whether a saved game exists. A "lastSaveGame-saga" block in
 * the reply sets HasNewSave and supplies the save's upload ID and its Unix timestamp as a
 * DateTime. Without that block, HasNewSave is false and UploadID and SaveTimeStamp keep their
 * previous values.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class HasSaveGameRequest : BaseRequest
{
    public bool HasNewSave { get; private set; }
    public string UploadID { get; private set; }
    public DateTime SaveTimeStamp { get; private set; }

    public IObservable<Unit> Execute()
    {
        new LogEventRequest()
            .SetEventKey("HAS_SAVEGAME")
            .Send(OnResponseCallback);

        return GetSubject();
    }

    protected override void OnSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse) response;
        var data = logEventResponse.ScriptData;
        
        GSData lastSaveGame = data.GetGSData("lastSaveGame-saga");
        HasNewSave = lastSaveGame != null;

        if (HasNewSave)
        {
            UploadID = lastSaveGame.GetString("id");
            long? ts = lastSaveGame.GetLong("ts");
            SaveTimeStamp = TimeUtil.UnixTimeToDateTime(ts.Value);
        }
    }
}
