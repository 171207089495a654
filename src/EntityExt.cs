/*
 * GymEquipment expects a Gym floor, Furniture a Lounge floor, and any other entity no floor type.
 */
using UnityEngine;

public static class EntityExt
{
    public static FloorType? GetExpectedFloorType(this Entity e)
    {
        return e is GymEquipment ? (FloorType?) FloorType.Gym : e is Furniture ? (FloorType?) FloorType.Lounge : null;
    }
}
