/*
 * Physical entity that records which FloorType it is.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Floor", menuName = "Entity/Floor")]
public class Floor : PhysicalEntity
{
    public FloorType FloorType;
}
