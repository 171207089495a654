/*
 * Gym contents contract: a reactive collection of every entity GameObject, typed views of
 * equipment, furniture, decorations and floors, and fixed references such as spawn point, entrance
 * door, reception and bounds.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public interface IGymService : IService
{
    ReactiveCollection<GameObject> AllEntities 
    { 
        get; 
    }

    IEnumerable<GymEquipmentView> AllEquipmentViews 
    { 
        get; 
    }

    IEnumerable<FurnitureView> AllFurnitureViews
    {
        get;
    }

    IEnumerable<DecorationView> AllDecorations
    {
        get;
    }

    IEnumerable<EntityView> AllFloors
    {
        get;
    }

    Transform SpawnPoint
    {
        get;
    }

    GameObject EntranceDoor
    {
        get;
    }

    ReceptionDeskView Reception
    {
        get;
    }
    MasseuseBedView MasseuseBed
	{
		get;
	}

	BarView BaristaBar
    {
        get;
    }

    BucketView JanitorBucket
    {
        get;
    }

    SizeBounds GymBounds
    {
        get;
    }

    /// <summary>
    /// Creates an entity GameObject from a PhysicalEntity template at a given pose; removal goes by
    /// GameObject.
    /// </summary>
    GameObject CreateEntityInsideGymAt(PhysicalEntity template, Vector3 pos, Quaternion rotation);

    void RemoveEntity(GameObject entityGo);
}
