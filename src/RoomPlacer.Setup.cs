using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// The setup half of RoomPlacer: services, the open state shared with the window service, and the
/// drag colliders of the room preview.
/// </summary>
public partial class RoomPlacer
{
    void Start()
    {
        var services = ServiceLocator.Instance;
        _settingsService = services.GetService<ISettingsService>();
        _entitySelectionService = services.GetService<EntitySelection.IEntitySelectionService>();
        _gym = services.GetService<IGymService>();
        _gymNavMeshBuilderService = services.GetService<IGymNavMeshBuilder>();
        _wallService = services.GetService<IWallService>();
        _timeController = services.GetService<ITimeController>();
        _soundService = services.GetService<ISoundService>();
        _collisionService = services.GetService<CollisionService>();
        _analytics = services.GetService<IAnalyticsService>();

        _gymSizeContraints = _settingsService.Load<GymSettings>().GymMaxSize;

        // Closing the window by any route cleans the preview up.
        IsOpened = services.GetService<IWindowService>().GetWindowStatus(WindowType.RoomPlacer);
        IsOpened.Subscribe(OnOpenedChanged).AddTo(this);
    }

    /// <summary>
    /// One flat collider per floor tile of the room, each dragging the whole placer.
    /// </summary>
    void CreateColliders()
    {
        foreach (var tuple in _room.RoomData.Floors[0].Entities.Where(IsFloorTileEntity))
        {
            var colliderGO = new GameObject(tuple.Name);
            colliderGO.transform.SetParent(CollidersContainer, false);
            colliderGO.transform.localPosition = GetRotatedLocalPosition(tuple);

            var box = colliderGO.AddComponent<BoxCollider>();
            box.size = new Vector3(1f, 0.1f, 1f);

            var draggable = colliderGO.AddComponent<Draggable>();
            draggable.DragTransform = transform;
            draggable.OnDrag().Subscribe(OnPlacementChanged).AddTo(colliderGO);
        }
    }
}
