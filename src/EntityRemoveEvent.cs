using System;
using UnityEngine.Events;

/// <summary>
/// Raised by the room editor's workspace to remove a placed entity with the footprint it occupies.
/// </summary>
[Serializable]
public class EntityRemoveEvent : UnityEvent<EntityView, CollisionMatrix>
{
}
