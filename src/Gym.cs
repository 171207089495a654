/*
 * Keeps track of every object placed in the gym. At Init it rebuilds the saved layout; afterwards
 * it creates new objects under one of three scene roots and registers each one with the collision
 * service. Floors go into their own list and widen GymBounds, while all other objects go into a
 * reactive collection; the equipment, furniture and decoration queries filter that collection by
 * component. Init must run before any other member, because it creates the lists and the root
 * transforms. GenRoomData walks both lists back into a RoomData holding names, x/z positions,
 * rotations and decoration crowns, which is the shape CreatePhysicalRoom reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using UniRx;

public interface IGymService : IService
{
    ReactiveCollection<GameObject> AllEntities { get; }
    IEnumerable<GymEquipmentView> AllEquipmentViews { get; }
    IEnumerable<FurnitureView> AllFurnitureViews { get; }
    IEnumerable<DecorationView> AllDecorations { get; }
    IEnumerable<EntityView> AllFloors { get; }
    ReceptionDeskView Reception { get; }
    MasseuseBedView MasseuseBed { get; }
    BarView BaristaBar { get; }
    BucketView JanitorBucket { get; }
    GameObject EntranceDoor { get; }
    Transform SpawnPoint { get; }
    SizeBounds GymBounds { get; }
    GameObject CreateEntityInsideGymAt(PhysicalEntity template, Vector3 position, Quaternion rotation);
    void RemoveEntity(GameObject entityGo);
    float SquareDistanceBetween(Transform t1, Transform t2);
    RoomData GenRoomData();
}

public class Gym : IInitializable, IGymService
{
    private CollisionService _collisionService;
    private ISettingsService _settingsService;

    /// <summary>
    /// Only UpdateBounds changes this, and only outward, so its starting value always stays inside
    /// the result.
    /// </summary>
    private SizeBounds _gymBounds;
    /// <summary>
    /// Floors are kept apart from _allEntities, so they never appear in the equipment, furniture or
    /// decoration queries.
    /// </summary>
    private List<GameObject> _allFloor;
    private ReactiveCollection<GameObject> _allEntities;
    /// <summary>
    /// One Transform per level under the scene roots GymLayout, Equipment and Decorations;
    /// InitFloorStructure builds a single level, so only index 0 is used.
    /// </summary>
    private Transform[] _floors;
    private Transform[] _equipmentFloors;
    private Transform[] _decorationsFloors;
    /// <summary>
    /// The four cached views are filled on first access; a destroyed cached object compares equal
    /// to null in Unity, so the lookup runs again.
    /// </summary>
    private ReceptionDeskView _reception;
    private MasseuseBedView _masseuseBed;
    private BarView _baristaBar;
    private BucketView _janitorBucket;
    public ReactiveCollection<GameObject> AllEntities => _allEntities;
    /// <summary>
    /// These queries are lazy and call GetComponent on every enumeration. The null check drops
    /// destroyed objects, and Where drops objects without the component.
    /// </summary>
    public IEnumerable<GymEquipmentView> AllEquipmentViews => _allEntities.Select(go => go == null ? null : go.GetComponent<GymEquipmentView>()).Where(e => e != null);
    public IEnumerable<FurnitureView> AllFurnitureViews => _allEntities.Select(go => go == null ? null : go.GetComponent<FurnitureView>()).Where(e => e != null);
    public IEnumerable<DecorationView> AllDecorations => _allEntities.Select(go => go == null ? null : go.GetComponent<DecorationView>()).Where(v => v != null);
    /// <summary>
    /// There is no null filter here, so a floor without an EntityView yields a null item.
    /// </summary>
    public IEnumerable<EntityView> AllFloors => _allFloor.Select(go => go.GetComponent<EntityView>());
    public ReceptionDeskView Reception {
        get {
            // Takes the first entity whose Entity.Name is "Reception" and reads ReceptionDeskView
            // from its visual object; First throws if no such entity exists yet.
            if (_reception == null)
                _reception = _allEntities.Select(g => g.GetComponent<EntityView>()).Where(e => e.Entity.Name == "Reception").First().VisualGameObject.GetComponent<ReceptionDeskView>();
            return _reception;
        }
    }
    public MasseuseBedView MasseuseBed {
        get {
            if (_masseuseBed == null)
                _masseuseBed = _allEntities.Select(g => g.GetComponent<EntityView>()).Where(e => e.Entity.Name == "MasseuseBed").First().VisualGameObject.GetComponent<MasseuseBedView>();
            return _masseuseBed;
        }
    }
    public BarView BaristaBar {
        get {
            if (_baristaBar == null)
                _baristaBar = _allEntities.Select(g => g.GetComponent<EntityView>()).Where(e => e.Entity.Name == "BaristaDesk").First().VisualGameObject.GetComponent<BarView>();
            return _baristaBar;
        }
    }
    public BucketView JanitorBucket {
        get {
            if (_janitorBucket == null)
                _janitorBucket = _allEntities.Select(g => g.GetComponent<EntityView>()).Where(e => e.Entity.Name == "JanitorBucket").First().VisualGameObject.GetComponent<BucketView>();
            return _janitorBucket;
        }
    }

    /// <summary>
    /// Searched on every call, as is SpawnPoint below; First throws when no floor is named
    /// EntranceDoor.
    /// </summary>
    public GameObject EntranceDoor => _allFloor.First(e => e.GetComponent<EntityView>().Entity.Name == "EntranceDoor");
    public Transform SpawnPoint => EntranceDoor.transform.xFindChild("SpawnPoint");

    public SizeBounds GymBounds => _gymBounds;

    #region PUBLIC

    /// <summary>
    /// Services are fetched and the roots and collections are created first, because
    /// CreatePhysicalRoom adds into them through CreateEntityInsideGymAt.
    /// </summary>
    public void Init()
    {
        _collisionService = ServiceLocator.Instance.GetService<CollisionService>();
        _settingsService = ServiceLocator.Instance.GetService<ISettingsService>();

        _floors = InitFloorStructure("GymLayout");
        _equipmentFloors = InitFloorStructure("Equipment");
        _decorationsFloors = InitFloorStructure("Decorations");
        _allEntities = new ReactiveCollection<GameObject>();
        _allFloor = new List<GameObject>();

        PlayerCloudData data = ServiceLocator.Instance.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
        // The save holds a single RoomFloor, which is wrapped as level 0 of a one-level RoomData.
        // With no saved layout the gym starts empty.
        if (data.SaveGame.LayoutData != null) {
            RoomData room = new RoomData(1);
            room.Floors[0] = data.SaveGame.LayoutData;
            CreatePhysicalRoom(room);
        }
    }

    /// <summary>
    /// The parent root is chosen by template type: Decoration is checked first, then Equipment, and
    /// anything else goes under the layout root. The position is local to that root.
    /// </summary>
    public GameObject CreateEntityInsideGymAt(PhysicalEntity template, Vector3 position, Quaternion rotation)
    {
        Transform parentTransform = _floors[0];
        if (template is Decoration)
            parentTransform = _decorationsFloors[0];
        else if (template is Equipment)
            parentTransform = _equipmentFloors[0];
        GameObject go = CreateEntityAt(template, position, rotation, parentTransform);
        // The collision footprint is rotated by the same rotation as the object so that both
        // match.
        CollisionMatrix matrix = template.CollisionMatrix.RotateCollisionMatrix(rotation);
        _collisionService.AddEntity(go.GetComponent<EntityView>(), matrix, false);
        if (template is Floor)
        {
            _allFloor.Add(go);
            // The Vector2 carries x and z; the height is ignored.
            UpdateBounds(new Vector2(position.x, position.z));
        }
        else
            _allEntities.Add(go);

        return go;
    }

    /// <summary>
    /// Only the entity and floor lists are updated. The GameObject and its collision entry are left
    /// as they are.
    /// </summary>
    public void RemoveEntity(GameObject entityGo)
    {
        // Each object sits in only one list, and Remove on the other list just returns false.
        _allEntities.Remove(entityGo);
        _allFloor.Remove(entityGo);
    }

    /// <summary>
    /// Returns the squared length, so callers compare against squared thresholds: points 3 units
    /// apart give 9.
    /// </summary>
    public float SquareDistanceBetween(Transform t1, Transform t2) => (t1.position - t2.position).sqrMagnitude;

    public RoomData GenRoomData()
    {
        FloorService floorService = ServiceLocator.Instance.GetService<FloorService>();
        // One level, the same count Init uses; FloorService.GetFloor decides which level index
        // each object is written to.
        RoomData roomData = new RoomData(1);
        // Floors come first, so on load they are created before the objects that stand on them.
        foreach (GameObject go in _allFloor.Concat(_allEntities))
        {
            // Only world x and z are stored; CreatePhysicalRoom rebuilds the height from the level
            // index.
            Vector3 worldPos = go.transform.position;
            Quaternion rot = go.transform.localRotation;
            Vector2 pos = new Vector2(worldPos.x, worldPos.z);
            int levelIndex = floorService.GetFloor(go);
            EntityView entityView = go.GetComponent<EntityView>();
            RoomFloor floor = roomData.Floors[levelIndex];
            floor.Entities.Add(new PositionEntityTuple(pos, rot, entityView.Entity.Name));

            DecorationView decorationView = go.GetComponent<DecorationView>();
            // Uncollected crowns are stored with the decoration's position, which
            // CreatePhysicalRoom uses to match them back.
            if (decorationView != null)
                floor.CrownsToCollect.Add(new ToCollect(pos, decorationView.CrownsToCollect.Value));
        }
        return roomData;
    }
    #endregion PUBLIC

    #region PRIVATE
    /// <summary>
    /// Requires an EntityView on the prefab; the visual prefab is built only after the object is
    /// placed in local space.
    /// </summary>
    private GameObject CreateEntityAt(PhysicalEntity template, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject go = UnityEngine.Object.Instantiate(template.Prefab, parent);
        go.transform.localPosition = position;
        go.transform.localRotation = rotation;
        EntityView view = go.GetComponent<EntityView>();
        view.InstantiateVisualPrefab(template);
        return go;
    }

    private void CreatePhysicalRoom(RoomData room)
    {
        // Loaded entities are matched by name; ToDictionary throws if two settings entries share a
        // name.
        Dictionary<string, PhysicalEntity> templatesByNames = _settingsService.GetAllPhysicalGameEntities().ToDictionary(e => e.Name, e => e);
        for (int levelIndex = 0; levelIndex < room.Floors.Count; levelIndex++)
        {
            RoomFloor floor = room.Floors[levelIndex];
            foreach (PositionEntityTuple entityData in floor.Entities)
            {
                // Level 0 sits at height 0, and every higher level at 3.
                float height = levelIndex == 0 ? 0 : 3f;
                Vector3 position = new Vector3(entityData.Position.x, height, entityData.Position.y);
                Quaternion rot = entityData.Rotation;

                string entityName = entityData.Name;
                // An unknown name is logged and skipped, and the rest of the layout still loads.
                if (!templatesByNames.ContainsKey(entityName)) 
                {
                    Debug.LogError($"Entity with name {entityName} missing!");
                    continue;
                }
                PhysicalEntity template = templatesByNames[entityName];
                GameObject entityGo = CreateEntityInsideGymAt(template, position, rot);

                if(template is Decoration)
                {
                    // A crown record matches when it lies within 0.1 units (squared distance below
                    // 0.01). For example, a saved record at (2.05, 4) matches a decoration at (2,
                    // 4), since 0.0025 < 0.01. The first match wins.
                    ToCollect toCollect = floor.CrownsToCollect.FirstOrDefault(d => (d.Position - entityData.Position).sqrMagnitude < 0.01f);
                    if (toCollect != null)
                    {
                        DecorationView decoration = entityGo.GetComponent<DecorationView>();
                        decoration.ShowCrowns = true;
                        // Added to the existing value rather than overwriting it.
                        decoration.CrownsToCollect.Value += toCollect.Amount;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the top-level root by path, or creates it at the origin. Under it, each level child
    /// ("Floor1", …) is found or created at the root's local origin.
    /// </summary>
    private Transform[] InitFloorStructure(string baseObjName)
    {
        GameObject gymObject = GameObject.Find("/" + baseObjName);
        if (gymObject == null)
        {
            gymObject = new GameObject { name = baseObjName };
            gymObject.transform.position = Vector3.zero;
        }
        int floorCount = 1;
        Transform[] transforms = new Transform[floorCount];
        for (int i = 0; i < transforms.Length; i++)
        {
            string levelObjectName = "Floor" + (i + 1);
            GameObject floorObject = GameObject.Find("/" + baseObjName + "/" + levelObjectName);
            if (floorObject == null)
            {
                floorObject = new GameObject();
                Transform floorTransform = floorObject.transform;
                floorTransform.name = levelObjectName;
                floorTransform.SetParent(gymObject.transform);
                floorTransform.localPosition = Vector3.zero;
            }
            transforms[i] = floorObject.transform;
        }
        return transforms;
    }

    /// <summary>
    /// Pads by 0.25 on whichever side is crossed; pos.y holds z. Example: with Xbound (0, 5), a
    /// floor at x = 6 sets Xbound.y to 6.25, and a later floor at 6.1 leaves it unchanged.
    /// </summary>
    private void UpdateBounds(Vector2 pos)
    {
        if (pos.x < _gymBounds.Xbound.x)
            _gymBounds.Xbound.x = pos.x - .25f;
        if (pos.x > _gymBounds.Xbound.y)
            _gymBounds.Xbound.y = pos.x + .25f;
        if (pos.y < _gymBounds.Zbound.x)
            _gymBounds.Zbound.x = pos.y - .25f;
        if (pos.y > _gymBounds.Zbound.y)
            _gymBounds.Zbound.y = pos.y + .25f;
    }
    #endregion PRIVATE
}
