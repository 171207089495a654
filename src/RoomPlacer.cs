/*
 * Lets the player preview a room template at the camera's focus, rotate it in 90-degree steps and
 * buy it into the gym. PlaceRoom builds the preview, pauses time and shows the confirm widget.
 * Every rebuild ends in CheckPlace, which clears the room's temporary floor collisions, re-tests
 * placement with CanPlace, tints the preview and registers fresh temporary collisions and walls. A
 * spot is valid when every room tile lies inside the bounds on free ground and the room touches
 * existing floor along its border or through a door connector. Confirming charges the room's cost
 * and creates the real entities in the purchase callback, and OnOpenedChanged(false) runs CleanUp
 * to restore walls, time and the widget.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public partial class RoomPlacer : MonoBehaviour, IRoomPlacerService
{
    [Header("Prefabs")]
    [SerializeField]
    GameObject ConfirmWidgetPrefab;

    [Header("Preference")]
    [SerializeField]
    Transform RoomVisualContainer;
    [SerializeField]
    Transform CollidersContainer;

    ISettingsService _settingsService;
    EntitySelection.IEntitySelectionService _entitySelectionService;
    IGymService _gym;
    IGymNavMeshBuilder _gymNavMeshBuilderService;
    IWallService _wallService;
    ITimeController _timeController;
    ISoundService _soundService;
    CollisionService _collisionService;
    IAnalyticsService _analytics;

    ConfirmWidget _confirmWidget;
    Room _room;
    
    /// <summary>
    /// Border points just outside the room's tiles, already rotated but relative to the placer;
    /// CanPlace adds transform.position before testing them.
    /// </summary>
    List<Vector3> _roomAdjacency;
    /// <summary>
    /// Accumulated preview rotation, reset to identity by PlaceRoom and turned by RotateRight.
    /// </summary>
    Quaternion _roomRotation;

    /// <summary>
    /// True while a room is being placed; PlaceRoom sets it, and confirm or cancel clears it.
    /// </summary>
    ReactiveProperty<bool> IsOpened { get; set; }

    public void PlaceRoom(Room room)
    {
        _room = room;
        _roomRotation = Quaternion.identity;

        _wallService.HideAllWalls();

        // The preview starts at the point in the middle of the camera view; the room's local tile
        // positions are offset from this transform.
        transform.position = Camera.main.GetPositionAtMiddleOfCamera();
        CreateRoomCollidersAndVisual();

        _confirmWidget.IsDeleteButtonVisible = false;
        _confirmWidget.IsCancelButtonVisible = true;
        _confirmWidget.IsRotationButtonVisible = true;

        _confirmWidget.gameObject.SetActive(true);
        // Game time stays paused for the whole placement and is resumed in CleanUp.
        _timeController.Pause(true);

        IsOpened.Value = true;
        ServiceLocator.Instance.GetService<IVisitDirectorService>().AreComicsBubblesShown.Value = false;
    }

    /// <summary>
    /// Fires once for each room whose purchase callback ran.
    /// </summary>
    ISubject<Unit> _onRoomPlacedSubject;

    public IObservable<Unit> OnRoomPlaced()
    {
        // Created lazily so callers that subscribe before Awake still receive events from the same
        // subject.
        return _onRoomPlacedSubject ?? (_onRoomPlacedSubject = new Subject<Unit>());
    }

    void Awake()
    {
        var confirmWidgetInstance = Instantiate(ConfirmWidgetPrefab, transform);
        _confirmWidget = confirmWidgetInstance.GetComponent<ConfirmWidget>();
        _confirmWidget.Confirmed += ConfirmPlace;
        _confirmWidget.Canceled += CancelPlace;
        _confirmWidget.RotateRight += RotateRight;
       
        _confirmWidget.gameObject.SetActive(false);
        _confirmWidget.IsRotationButtonVisible = true;

        // Kept only if OnRoomPlaced has not already created the subject, so earlier subscribers
        // are not orphaned.
        if (_onRoomPlacedSubject == null)
        {
            _onRoomPlacedSubject = new Subject<Unit>();
        }

        _doorConnectorsVisual = new List<GameObject>();
        _roomAdjacency = new List<Vector3>();
        _doorConnectorsActive = new List<GameObject>();
        _visualGOs = new List<GameObject>();
        
        ServiceLocator.Instance.RegisterService(this);
    }

    void OnDestroy()
    {
        _confirmWidget.Confirmed -= ConfirmPlace;
        _confirmWidget.Canceled -= CancelPlace;
        _confirmWidget.RotateRight -= RotateRight;
    }

    /// <summary>
    /// The placement work is passed to the purchase service as a callback, so entities are created,
    /// analytics sent and IsOpened cleared only when that service invokes it.
    /// </summary>
    void ConfirmPlace()
    {
        var purchasable = _room.Purchasable;
        System.Action action = () =>
        {
            AddEntitiesFromRoom();
            _analytics.TrackRoomPlaced(_room.GetName());
            _onRoomPlacedSubject.OnNext(Unit.Default);
            _soundService.PlaySfx("Placement");
            IsOpened.Value = false;
        };
        ServiceLocator.Instance.GetService<IPurchaseService>().Purchase(purchasable.CoinsCost, purchasable.GemsCost, action, "room", _room.GetName(), "-");
    }

    void CancelPlace()
    {
        IsOpened.Value = false;
    }

    void RotateRight()
    {
        // Pre-multiplying adds 90 degrees about Y each time; four presses bring the room back to
        // its starting facing. Everything is rebuilt because visuals, adjacency and validity all
        // depend on the rotation.
        _roomRotation = Quaternion.AngleAxis(90, Vector3.up) * _roomRotation;
        CreateRoomCollidersAndVisual();
    }

    /// <summary>
    /// Gym extent used for the bounds test and the editor gizmo.
    /// </summary>
    Vector3 _gymSizeContraints;

    void CheckPlace()
    {
        if (_room == null)
        {
            return;
        }

        // The room's own temporary floor collisions from the previous check are removed first;
        // otherwise CanPlace would see the room overlapping itself and always fail.
        _collisionService.RemoveTempCollisions();
        _doorConnectorsVisual.ForEach(dc => dc.SetActive(false));

        _entitySelectionService.SelectedRegularCustomer = null;

        bool isPlaceable = CanPlace();
        _confirmWidget.IsConfirmButtonEnabled = isPlaceable;
        
        TintVisual(isPlaceable ? Color.white : Color.red);
        
        // Runs after CanPlace, so the temporary collisions it adds for this preview are not
        // counted by the overlap test.
        CreateWalls();
    }

    bool IsTileOutOfBounds(Vector3 tilePos)
    {
        // Limits are exclusive. With constraints of (20, y, 10), x must lie strictly between 0 and
        // 20 and z strictly between -4.5 and 5.5.
        return tilePos.x <= 0f || tilePos.x >= _gymSizeContraints.x ||
               tilePos.z <= -4.5f || tilePos.z >= _gymSizeContraints.z - 4.5f;
    }

    /// <summary>
    /// The four horizontal neighbours half a unit away, used both to build the room border and to
    /// probe around door connectors.
    /// </summary>
    readonly Vector3[] _adjacentDirections3 = 
    {
        Vector3.forward * 0.5f,
        Vector3.back * 0.5f,
        Vector3.left * 0.5f,
        Vector3.right * 0.5f
    };

    /// <summary>
    /// Every door connector visual in the preview, hidden by default.
    /// </summary>
    List<GameObject> _doorConnectorsVisual;
    /// <summary>
    /// Connectors that touched existing floor in the last CanPlace; CreateWalls and
    /// AddEntitiesFromRoom build corridor pieces only for these.
    /// </summary>
    List<GameObject> _doorConnectorsActive;

    bool CanPlace()
    {
        // Cleared on each check, so only connectors that touch floor at the current spot stay
        // active.
        _doorConnectorsActive.Clear();

        // Collects the world collision points of every floor tile in the room except door
        // connectors, at the current position and rotation.
        var worldPositions = _room.RoomData.Floors[0].Entities
            .Where(tuple => _settingsService
                .GetFloorTiles()
                .Any(tile => tile.Name == tuple.Name && tuple.Name != "DoorConnector"))
            .SelectMany(tuple =>
            {
                var floor = _settingsService
                    .GetFloorTiles()
                    .First(f => f.Name == tuple.Name);

                var worldPos = WorldPosFromLocalPoint(tuple.Position);

                return floor.CollisionMatrix.GetWorldCollisionPoints(worldPos);
            });

        // Any point outside the bounds or on existing floor rejects the spot.
        foreach (var pos in worldPositions)
        {
            if (IsTileOutOfBounds(pos))
            {
                return false;
            }

            if (_collisionService.IsFloorAt(pos))
            {
                return false;
            }
        }

        var adjacentPoses = _roomAdjacency
            .Select(pos => transform.position + pos);

        // A room with no border points has nothing to connect, so it is accepted once the overlap
        // test passes.
        if (!adjacentPoses.Any())
        {
            return true;
        }

        // Touching floor anywhere along the border is enough to connect the room.
        bool isAdjacentToFloorTile = adjacentPoses
            .Any(pos => _collisionService.IsFloorAt(pos));

        if (isAdjacentToFloorTile)
        {
            return true;
        }

        // Otherwise each connector is probed in the four directions; break stops after its first
        // hit, but the loop goes on so every touching connector is shown and recorded as active.
        bool isAdjacentToCorridor = false;
        foreach (var doorConnector in _doorConnectorsVisual)
        {
            foreach (var adjacentPos in _adjacentDirections3)
            {
                var checkPos = doorConnector.transform.position + adjacentPos;
                if (_collisionService.IsFloorAt(checkPos))
                {
                    _doorConnectorsActive.Add(doorConnector);
                    doorConnector.SetActive(true);
                    isAdjacentToCorridor = true;
                    break;
                }
            }
        }

        return isAdjacentToCorridor;
    }

    /// <summary>
    /// The null room guard makes repeated calls do nothing after the first.
    /// </summary>
    void CleanUp()
    {
        if (_room == null)
        {
            return;
        }

        _wallService.ShowAllWalls();

        _confirmWidget.gameObject.SetActive(false);
        DestroyRoomVisualAndColliders();
        // The nav mesh is updated while the placer closes.
        _gymNavMeshBuilderService.UpdateNavMesh(false);

        ServiceLocator.Instance.GetService<IVisitDirectorService>().AreComicsBubblesShown.Value = true;
        _timeController.Pause(false);
        _visualGOs.Clear();
        _collisionService.RemoveTempCollisions();
        // Passing null replaces the preview walls built by CreateWalls.
        _wallService.CreateWalls(null);
        _room = null;
    }

    void DestroyRoomVisualAndColliders()
    {
        // Children are walked from the last index down so each index stays valid while they are
        // destroyed.
        for (int i = CollidersContainer.childCount - 1; i >= 0; i--)
        {
            var used = CollidersContainer.GetChild(i);
            Destroy(used.gameObject);
        }

        for (int i = RoomVisualContainer.childCount - 1; i >= 0; i--)
        {
            var used = RoomVisualContainer.GetChild(i);
            Destroy(used.gameObject);
        }
    }

    void CreateRoomCollidersAndVisual()
    {
        // Connector visuals are destroyed and the list emptied first, so stale objects never reach
        // CanPlace or CreateWalls.
        _doorConnectorsVisual.ForEach(dc => Destroy(dc));
        _doorConnectorsVisual.Clear();

        DestroyRoomVisualAndColliders();
        CreateColliders();
        CreateRoomVisual();
        // The border must exist before CheckPlace, because CanPlace reads it.
        CreateAdjacencyMatrix();
       
        CheckPlace();
    }

    void CreateRoomVisual()
    {
        _visualGOs.Clear();

        var entityDatas = _settingsService.GetAllPhysicalGameEntities();
        var roomData = _room.RoomData;
        var firstFloor = roomData.Floors[0];
        foreach (var tuple in firstFloor.Entities)
        {
            var foundEntity = entityDatas
                .FirstOrDefault(e => e.Name == tuple.Name);

            if (foundEntity == null)
            {
	            Debug.LogError(tuple.Name + " entity not found!");
                continue;
            }

            var visualGO = Instantiate(foundEntity.VisualPrefab, RoomVisualContainer);

            // The rotated tile offset is added to the prefab's own local position with y zeroed,
            // so the prefab keeps its authored height.
            var posRotated = RotateLocalPoint(tuple.Position);
            posRotated.y = 0f;
            visualGO.transform.localPosition += posRotated;

            //Handle rotation
            if (foundEntity is Equipment || foundEntity is Decoration)
            {
	            // Only equipment and decorations turn with the room; their saved rotation is
	            // applied after the room rotation.
	            visualGO.transform.localRotation = _roomRotation * tuple.Rotation;
            }

            // Door connectors stay hidden until CanPlace finds floor next to them, and they are
            // kept out of _visualGOs so they are never tinted.
            if (tuple.Name == "DoorConnector")
            {
                _doorConnectorsVisual.Add(visualGO);
                visualGO.SetActive(false);
                continue;
            }
            
            _visualGOs.Add(visualGO);
        }
    }
    
    void CreateWalls()
    {
        var tiles = _settingsService.GetFloorTiles();
        var entityDatas = _room.RoomData.Floors[0].Entities;

        // Only floor tiles, and no door connectors, give the room's footprint.
        var validDatas = entityDatas
            .Where(tuple => tiles
                .Any(tile => tile.Name == tuple.Name && tuple.Name != "DoorConnector"));

        var worldPositionsAndFloors = validDatas
            .Select(tuple =>
            {
                var floor = tiles
                    .FirstOrDefault(e => e.Name == tuple.Name);

                var worldPos = WorldPosFromLocalPoint(tuple.Position);

                return new Tuple<Vector3, Floor>(worldPos, floor);
            }).ToList();

        worldPositionsAndFloors.ForEach(tuple =>
        {
            var worldPos = tuple.Item1;
            var floor = tuple.Item2;
            floor.CollisionMatrix
                .GetWorldCollisionPoints(worldPos)
                .ForEach(pos => _collisionService.AddTempFloorCollision(pos));
        });

        foreach (var doorConnector in _doorConnectorsActive)
        {
            var pos = doorConnector.transform.position;
            // First throws if no tile is named DoorConnector, but it is reached only when at least
            // one connector is active.
            var floor = tiles.First(e => e.Name == "DoorConnector");

            // Active connectors count as floor for the walls, so the wall service leaves the join
            // to the corridor open.
            worldPositionsAndFloors.Add(new Tuple<Vector3, Floor>(pos, floor));

            floor.CollisionMatrix
                .GetWorldCollisionPoints(pos)
                .ForEach(p => _collisionService.AddTempFloorCollision(p));
        }

        _wallService.CreateWalls(worldPositionsAndFloors);
        // The walls are rebuilt for the new footprint but stay hidden during placement, as
        // PlaceRoom set them.
        _wallService.HideAllWalls();
    }

    void CreateAdjacencyMatrix()
    {
        _roomAdjacency.Clear();

        var tiles = _settingsService.GetFloorTiles();

        var entityDatas = _room.RoomData.Floors[0].Entities
            .Where(tuple => tiles.Any(tile =>
                                tile.Name == tuple.Name &&
                                tuple.Name != "DoorConnector"));

        var collisionPoints = entityDatas
            .SelectMany(tuple => {
                var floor = tiles.First(f => f.Name == tuple.Name);
                // Points are taken around the tile's local position, not its world position, so
                // the border needs rebuilding only on rotation and not when the placer moves; the
                // rotation is applied to the points afterwards.
                return floor.CollisionMatrix.GetWorldCollisionPoints(new Vector3(tuple.Position.x, 0f, tuple.Position.y))
                    .Select(v => _roomRotation * v);
            }).Distinct();
        
        foreach (var pos in collisionPoints)
        {
            // A single point at the origin yields four border points at ±0.5 on x and z. Two
            // points 0.5 apart on x share one face, so each contributes three, six in total.
            for (int i = 0; i < 4; i++)
            {
                var check = pos + _adjacentDirections3[i];

                // A squared distance under 0.1 (about 0.32 units) counts as the same point, which
                // absorbs the float error left by rotating.
                bool collisionPointsContainsTestPoint = collisionPoints
                    .Any(v => (v - check).sqrMagnitude < 0.1f);

                if (!collisionPointsContainsTestPoint)
                {
                    _roomAdjacency.Add(pos + _adjacentDirections3[i]);
                }
            }
        }
    }

    void AddEntitiesFromRoom()
    {
        var entityDatas = _settingsService.GetAllPhysicalGameEntities();
        var floorTiles = _settingsService.GetFloorTiles();

        var roomData = _room.RoomData;
        var firstFloor = roomData.Floors[0];
        // Unlike CreateRoomVisual, First throws here if an entity name is unknown.
        foreach (var tuple in firstFloor.Entities)
        {
            var roomPos = WorldPosFromLocalPoint(tuple.Position);
            var phEntity = entityDatas
                .First(e => e.Name == tuple.Name);

            // Door connectors are not created themselves; active ones become corridor tiles below.
            var floor = phEntity as Floor;
            if (floor != null && floor.FloorType == FloorType.DoorConnector)
            {
                continue;
            }

            var rot = Quaternion.identity;
            //Handle rotation
            if (phEntity is Equipment || phEntity is Decoration)
            {
                rot = _roomRotation * tuple.Rotation;
            }
            _gym.CreateEntityInsideGymAt(phEntity, roomPos, rot);
        }
        
        // Each active connector becomes a SmallCorridor floor tile at its preview position with
        // height zeroed, joining the room to the floor it touched.
        var collisionTile = floorTiles.First(e => e.Name == "SmallCorridor");
        foreach (var doorConnector in _doorConnectorsActive)
        {
            var pos = doorConnector.transform.position;
            pos.y = 0f;
            _gym.CreateEntityInsideGymAt(collisionTile, pos, Quaternion.identity);
        }
    }
    
    List<GameObject> _visualGOs;

    void TintVisual(Color color)
    {
        foreach (var go in _visualGOs)
        {
            // Only GameObjects with a MeshRenderer on their root are tinted; reading .material
            // gives that renderer its own material instance, so shared materials are not
            // recoloured.
            var meshRenderer = go.GetComponent<MeshRenderer>();
            if (meshRenderer)
            {
                meshRenderer.material.color = color;
            }
        }
    }

    Vector3 RotateLocalPoint(Vector2 point)
    {
        // A 2D template point (x, y) maps to (x, 0, y) on the ground plane before rotation.
        var rotPoint = new Vector3(point.x, 0f, point.y);
        return _roomRotation * rotPoint;
    }

    Vector3 WorldPosFromLocalPoint(Vector2 point)
    {
        // With a 90-degree rotation, local (1, 2) becomes (2, 0, -1); with the placer at (5, 3, 5)
        // the result is (7, 0, 4), since height is forced to 0.
        var rotPoint = RotateLocalPoint(point);
        var transPoint = transform.position + rotPoint;
        transPoint.y = 0;
        return transPoint;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        //center
        Gizmos.DrawWireCube(new Vector3(_gymSizeContraints.x / 2, 0f, 0f), _gymSizeContraints);
    }

    void OnOpenedChanged(bool open)
    {
        // Only closing does anything: CleanUp tears down the preview.
        if (!open)
        {
            CleanUp();
        }
    }

    bool IsFloorTileEntity(PositionEntityTuple tuple)
    {
        // Unlike the footprint queries, this test also accepts door connectors.
        return _settingsService.GetFloorTiles().Any(tile => tile.Name == tuple.Name);
    }

    Vector3 GetRotatedLocalPosition(PositionEntityTuple tuple)
    {
        return RotateLocalPoint(tuple.Position);
    }

    void OnPlacementChanged(Unit unit)
    {
        // Any placement change re-runs the full check, which also refreshes tint, confirm button
        // and walls.
        CheckPlace();
    }
}
