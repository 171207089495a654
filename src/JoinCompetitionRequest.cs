/*
 * Signs the player up for a competition by sending the competition's own join data as the "COMP"
 * attribute of a "COMPETITIONS_JOIN" event. There is no OnSuccess here, so nothing from the reply
 * is stored on this object.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class JoinCompetitionRequest : BaseRequest
    {
        public JoinCompetitionRequest()
        {
        }
        
        public IObservable<Unit> Execute(Competition competition)
        {
            new LogEventRequest()
                .SetEventKey("COMPETITIONS_JOIN")
                .SetEventAttribute("COMP", competition.GetJoinCompetitionEventData())
                .Send(OnResponseCallback);

            return GetSubject();
        }
    }
