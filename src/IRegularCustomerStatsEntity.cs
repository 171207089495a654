using AI;
using CI.QuickSave;
using GameSparks.Core;
using GameSparks.RT;
using UniRx;

/// <summary>
/// An entity that exposes a regular's stats as RegularStats.
/// </summary>
public interface IRegularCustomerStatsEntity : IEntity
{
    RegularStats Stats
    {
        get;
    }
}
