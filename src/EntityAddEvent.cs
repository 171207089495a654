using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raised by the room editor's workspace to add an entity at a position with a rotation.
/// </summary>
[Serializable]
public class EntityAddEvent : UnityEvent<Vector3, Quaternion, PhysicalEntity>
{
}
