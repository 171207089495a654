/*
 * Exposes an entity's settable world position and rotation along with its Transform.
 */
using UnityEngine;

namespace AI
{
    public interface IPhysical : IEntity
    {
        Vector3 Position { get; set; }
        Quaternion Rotation { get; set; }
        Transform Transform { get; }
    }
}
