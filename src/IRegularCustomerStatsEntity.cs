/*
 * Entity exposing a regular customer's RegularStats through one read-only property.
 */
using AI;
using GameSparks.Core;
using UniRx;

public interface IRegularCustomerStatsEntity : IEntity
{
    RegularStats Stats
    {
        get;
    }
}
