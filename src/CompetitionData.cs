/*
 * Serializable record of one competition: id, type, equipment name, end time, participating
 * regular, play and purchased attempt counts and result.
 */
using System;

[Serializable]
public class CompetitionData
{
    public string ID;
    public CompetitionType Type;
    public string GymEquipmentName; // local is null
    public double EndTime;
    public string RegularParticipating;
    public int PlayAttempts;
    public int PurchasedAttempts;
    public int Result;
    
    public CompetitionData(){}
}
