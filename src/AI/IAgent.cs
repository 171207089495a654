/*
 * Declares the navigation contract for an entity: setting a destination, which reports success as
 * a bool, plus stop, path and agent-enabled state.
 */
using UnityEngine;

namespace AI
{
    public interface IAgent : IEntity
    {
        bool SetDestination( Vector3 target );
        bool IsStopped { get; set; }
        bool HasPath { get; }

        bool EnabledAgent { get; set; }
    }
}
