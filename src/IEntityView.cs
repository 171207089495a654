/*
 * Entity view contract exposing its GameObject, position, rotation, entity and usable view.
 */
using UnityEngine;

public interface IEntityView
{
    GameObject gameObject { get; }
    Vector3 Position { get; }
    Quaternion Rotation { get; }
    PhysicalEntity Entity { get; }
    IUsableEntityView UsableEntityView { get; }
}
