/*
 * Fetches the competitions open at a player level with a "COMPETITIONS_GET" log event and turns
 * each entry in the reply into a CompetitionData. The parameterless Execute reads the level from
 * the loaded cloud save and passes it to Execute(int). OnSuccess clears Data before adding, so
 * after each successful reply Data holds only that reply's entries. The list object itself is
 * created once in the constructor and kept for the life of the request.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class GetCompetitionsRequest : BaseRequest
{
    public List<CompetitionData> Data {get; private set;}

    public GetCompetitionsRequest()
    {
        Data = new List<CompetitionData>();
    }
    
    /// <summary>
    /// The competitions open at the level of the loaded save.
    /// </summary>
    public IObservable<Unit> Execute()
    {
        var playerData = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
        return Execute(playerData.SaveGame.Level.Value);
    }

    public IObservable<Unit> Execute(int level)
    {
        new LogEventRequest()
            .SetEventKey("COMPETITIONS_GET")
            .SetEventAttribute("LEVEL", level)
            .Send(OnResponseCallback);
             
        return GetSubject();
    }

    protected override void OnSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse) response;
        var data = logEventResponse.ScriptData;

        // Local time is read once, so every competition's remaining time is measured from the same
        // instant.
        DateTime currentTime = DateTime.Now;

        Data.Clear();

        List<GSData> competitionList = data.GetGSDataList("competitions");
        foreach (GSData competition in competitionList)
        {
            // EndTime stores seconds left rather than a date. An end of 18:00 read at 17:30 gives
            // 1800, and a competition already past its end gives a negative number.
            DateTime endTime = DateTime.Parse(competition.GetString("endTime"));
            TimeSpan remainingTime = endTime - currentTime;

            CompetitionType type = (CompetitionType) Enum.Parse(typeof(CompetitionType), competition.GetString("type"), true);

            // A reply without "playAttempts" counts as one attempt.
            int playAttempts = 1;
            int? playAttemptsValue = competition.GetInt("playAttempts");
            if (playAttemptsValue.HasValue)
            {
                playAttempts = playAttemptsValue.Value;
            }
            
            // A reply without "purchasedAttempts" counts as zero bought attempts.
            int purchasedAttempts = 0;
            int? purchasedAttemptsValue = competition.GetInt("purchasedAttempts");
            if (purchasedAttemptsValue.HasValue)
            {
                purchasedAttempts = purchasedAttemptsValue.Value;
            }
            
            Data.Add(new CompetitionData()
            {
                ID = competition.GetString("id"),
                Type = type,
                GymEquipmentName = competition.GetString("equipment"),
                EndTime = remainingTime.TotalSeconds,
                RegularParticipating = competition.GetString("regularName"),
                PlayAttempts = playAttempts,
                PurchasedAttempts = purchasedAttempts,
                Result = competition.GetInt("result").Value
            });
        }
    }
}
