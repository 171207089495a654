/*
 * Field-only data holder for one competition placement entry, with no behavior.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class CompetitionPlacement
{
    public string DisplayName;
    public string RegularName;
    public int Result;
    public bool OwnResult;
}
