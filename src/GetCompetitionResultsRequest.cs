/*
 * Asks the server for one competition's ranking with a "COMPETITION_GET_RESULT" log event keyed by
 * the competition ID. OnSuccess then fills CompetitionType and a list of placements from the
 * reply's script data. Execute returns the observable that BaseRequest's GetSubject supplies.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class GetCompetitionResultsRequest : BaseRequest
{
    public List<CompetitionPlacement> CompetitionPlacement { get; private set; }
    public CompetitionType CompetitionType { get; private set; }
    
    public IObservable<Unit> Execute(Competition competition)
    {
        new LogEventRequest()
            .SetEventKey("COMPETITION_GET_RESULT")
            .SetEventAttribute("ID", competition.ID)
            .Send(OnResponseCallback);
             
        return GetSubject();
    }

    protected override void OnSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse) response;
        var data = logEventResponse.ScriptData;

        var rankList = data.GetGSDataList("ranking");
        // If the reply has no "ranking" list, both properties keep their earlier values (null and
        // the enum default on a fresh instance), and the type is not read.
        if (rankList == null)
        {
            return;
        }

        // The name is matched without regard to case; a name outside the enum makes Enum.Parse
        // throw.
        CompetitionType = (CompetitionType) Enum.Parse(typeof(CompetitionType), data.GetString("compType"), true);

        // A new list replaces the previous one on every reply that has a ranking, so earlier
        // placements are never mixed in.
        CompetitionPlacement = new List<CompetitionPlacement>(rankList.Count);
        foreach (GSData rank in rankList)
        {
            CompetitionPlacement.Add(new CompetitionPlacement()
            {
                DisplayName = rank.GetString("displayName"),
                RegularName = rank.GetString("regularName"),
                Result = rank.GetInt("result").Value,
                OwnResult = rank.GetBoolean("ownResult").Value,
            });
        }
    }
}
