/*
 * Entity placement contract: place with optional view and undeletable flag, reactive position,
 * forced cancel.
 */
using UniRx;

public interface IEntityPlacerService : IService
{
	void PlaceEntity( PhysicalEntity e, EntityView entityView = null, bool cannotBeDeleted = false);
    ReactiveProperty<UnityEngine.Vector3> CurrentPosition { get; }
    void ForceCancelPlacement();
    bool DisableCancelOnPurchasedObject { get; set; }
}
