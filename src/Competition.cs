using System;
using GameSparks.Core;
using UniRx;

/// <summary>
/// One running competition as the client keeps it, filled from the server's CompetitionData.
/// CompetitionEnd holds the seconds left and is counted down by the competitions service.
/// </summary>
public class Competition
{
    public string ID;
    public CompetitionType Type;
    public StatName CompetitionStat;
    public ReactiveProperty<double> CompetitionEnd;
    /// <summary>
    /// Null while no regular takes part.
    /// </summary>
    public string RegularCustomerName;
    public int Result;
    public int PlayAttempts;
    public int PurchasedAttempts;

    public Competition(CompetitionData data)
    {
        CompetitionEnd = new ReactiveProperty<double>();
        Update(data);
    }

    /// <summary>
    /// The server names the competition's stat in the equipment field.
    /// </summary>
    public void Update(CompetitionData data)
    {
        ID = data.ID;
        Type = data.Type;
        CompetitionStat = (StatName) Enum.Parse(typeof(StatName), data.GymEquipmentName, true);
        RegularCustomerName = data.RegularParticipating;
        Result = data.Result;
        PlayAttempts = data.PlayAttempts;
        PurchasedAttempts = data.PurchasedAttempts;
        CompetitionEnd.Value = data.EndTime;
    }

    public GSData GetJoinCompetitionEventData()
    {
        return new GSRequestData()
            .AddString("id", ID)
            .AddString("regularName", RegularCustomerName)
            .AddNumber("result", Result)
            .AddNumber("playAttempts", PlayAttempts)
            .AddNumber("purchasedAttempts", PurchasedAttempts);
    }
}
