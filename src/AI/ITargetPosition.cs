/*
 * Exposes the Transform that an entity is targeting.
 */
using UnityEngine;

namespace AI
{
    public interface ITargetPosition : IEntity
    {
        Transform Target { get; }
    }
}
