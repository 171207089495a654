/*
 * Builds wall segments around the gym's floors and decides which pillars show. CreateWalls clears
 * the old walls and registers the entrance door's own walls. It then probes half-unit offsets
 * around each floor collision point and places a wall wherever no floor or wall already sits,
 * registering each with the collision service so later probes find it. Finally it marks interior
 * walls, gives each outer wall a facing averaged from the floor around it, and shows its pillar
 * only when that facing points against the camera. Init must run before the other calls, since it
 * fetches the services and subscribes to camera rotation, which reruns the visibility test.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class WallService : IWallService, IInitializable, IDestroyable, IService {
    public void Init() {
        _gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
        _collisionService = Singleton<ServiceLocator>.Instance.GetService<CollisionService>();
        _settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<WallServiceSettings>();
        _wallsParent = new GameObject("Walls").transform;
        // Pillars fade by the camera's direction, so they are decided again after each turn.
        Singleton<ServiceLocator>.Instance.GetService<RotateInputModule>().OnRotated().Subscribe(OnCameraRotated);

        CreateWalls();
    }

    public void Destroy() {
        DestroyAllWalls();
    }

    /// <summary>
    /// Extra position and floor pairs are listed before the gym's floors and handled the same way.
    /// </summary>
    public void CreateWalls(IEnumerable<Tuple<Vector3, Floor>> tempFlooring = null) {
        DestroyAllWalls();

        if (tempFlooring == null) {
            tempFlooring = Enumerable.Empty<Tuple<Vector3, Floor>>();
        }

        var floorPositions = tempFlooring.Concat(_gym.AllFloors
            .Select(f => Tuple.Create(f.transform.position, f.Entity as Floor)));

        // Entrance door walls are registered for collision but kept out of _walls, so
        // DestroyAllWalls does not destroy them and the pillar pass skips them.
        foreach (var wall in _gym.EntranceDoor.transform.xFindChild("Walls")) {
            _collisionService.AddWall(((Transform)wall).GetComponent<Wall>());
        }

        foreach (var i in floorPositions) {
            var center = i.Item1;
            var floor = i.Item2;

            // Entrance floors get no walls of their own.
            if (floor.FloorType == FloorType.Entrance) continue;

            foreach (var collisionPoint in floor.CollisionMatrix.GetWorldCollisionPoints(center)) {
                // Iterate through all the directions to determine which points need walls
                foreach (var dir in _halfDirections.Concat(_halfDiagonals)) {
                    // Each collision point is probed at eight offsets, the four in _halfDirections
                    // and the four in _halfDiagonals; for example, (1,0,1) plus (.5,0,.5) probes
                    // (1.5,0,1.5).
                    var wallPos = collisionPoint + dir;
                    if (_collisionService.IsFloorAt(wallPos)) continue;
                    // Walls are registered as they are placed, so two floors sharing an edge yield
                    // one wall there.
                    if (_collisionService.GetWallAt(wallPos) != null) continue;

                    var wallObj = Object.Instantiate(_settings.WallPrefab, _wallsParent);
                    wallObj.transform.position = wallPos;
                    var wall = wallObj.GetComponent<Wall>();

                    _walls.Add(wall);

                    _collisionService.AddWall(wall);
                }
            }
        }

        var camDir = Camera.main.transform.forward;
        foreach (var wall in _walls) {
            // determine which walls are inside
            UpdateIsInterior(wall);

            if (wall.IsInterior) continue;

            // set up transparent walls
            for (int i = 0; i < 8; i++) {
                Vector3 dir;
                if (i >= 4) {
                    dir = _halfDiagonals[i - 4];
                } else {
                    dir = _halfDirections[i];
                }

                var pos = wall.transform.position + dir;

                if (_collisionService.IsFloorAt(pos)) {
                    var floor = _collisionService.GetFloorAt(pos, false) as IEntityView;
                    
                    // A floor found by IsFloorAt that is not an IEntityView has no type check here
                    // and still counts.
                    if (floor != null) {
                        var otherEntity = floor.Entity as Floor;
                        if (otherEntity.FloorType == FloorType.Entrance) {
                            continue;
                        }    
                    }

                    wall.ForwardVec += dir.normalized;
                }
            }

            wall.ForwardVec = wall.ForwardVec.normalized;

            // tell wall visible or not
            wall.IsPillarVisible = Vector3.Dot(wall.ForwardVec, camDir) < -.1f;
        }
    }

    public void HideAllWalls() {
        foreach (var wall in _walls) {
            wall.Hide();
        }
    }

    public void ShowAllWalls() {
        foreach (var wall in _walls) {
            wall.Show();
        }
    }

    /// <summary>
    /// Marks a wall interior when floor or an interior wall lies on both opposite sides along
    /// either axis (offsets 0 and 2, or 1 and 3). A newly interior wall then rechecks its four
    /// neighbours, so the status spreads across connected walls. Walls already interior return at
    /// once, which ends the recursion.
    /// </summary>
    private void UpdateIsInterior(Wall wall) {
        if (wall.IsInterior) return;

        var isInsideWall = new bool[4];

        for (int i = 0; i < _halfDirections.Length; i++) {
            var wallPos = wall.transform.position + _halfDirections[i];
            var adjacentWall = _collisionService.GetWallAt(wallPos);

            // && binds tighter than ||, so this reads as floor, or an existing wall that is
            // interior; a Wall reference tests true only while its Unity object is alive.
            if (_collisionService.IsFloorAt(wallPos) || adjacentWall && adjacentWall.IsInterior) {
                isInsideWall[i] = true;
            }
        }

        var isInterior = isInsideWall[0] && isInsideWall[2] || isInsideWall[1] && isInsideWall[3];
        // Setting IsInterior does nothing on an AlwaysVisible wall, so the check below reads the
        // value the wall actually kept.
        wall.IsInterior = isInterior;
        if (wall.IsInterior == false) return;

        for (int i = 0; i < _halfDirections.Length; i++) {
            var wallPos = wall.transform.position + _halfDirections[i];
            var adjacentWall = _collisionService.GetWallAt(wallPos);

            if (adjacentWall) {
                UpdateIsInterior(adjacentWall);
            }
        }
    }

    /// <summary>
    /// Reuses each wall's stored ForwardVec, so a camera turn only reruns the dot test, with no new
    /// probing.
    /// </summary>
    private void UpdateWallTransparency() {
        var camDir = Camera.main.transform.forward;
        foreach (var wall in _walls) {
            wall.IsPillarVisible = Vector3.Dot(wall.ForwardVec, camDir) < -.1f;
        }
    }

    private void DestroyAllWalls() {
        foreach (var wall in _walls) {
            // Unity's equality treats destroyed walls as null, so walls already destroyed
            // elsewhere are skipped.
            if (wall == null) continue;

            Object.Destroy(wall.gameObject);
        }

        // Clears every wall from the collision service, entrance walls included; CreateWalls
        // registers those again on each run.
        _collisionService.RemoveAllWalls();

        _walls.Clear();

        foreach (var wall in _tempWalls) {
            Object.Destroy(wall);
        }

        _tempWalls.Clear();
    }

    private readonly List<Wall> _walls = new List<Wall>();
    private readonly List<GameObject> _tempWalls = new List<GameObject>();

    private readonly Vector3[] _halfDirections = {
        new Vector3(.5f, 0, .5f),
        new Vector3(.5f, 0, -.5f),
        new Vector3(-.5f, 0, -.5f),
        new Vector3(-.5f, 0, .5f),
    };

    private readonly Vector3[] _halfDiagonals = {
        new Vector3(0, 0, .5f),
        new Vector3(.5f, 0, 0),
        new Vector3(0, 0, -.5f),
        new Vector3(-.5f, 0, 0),
    };

    private Transform _wallsParent;

    private IGymService _gym;
    private CollisionService _collisionService;
    private WallServiceSettings _settings;

    private void OnCameraRotated(float angle) {
        UpdateWallTransparency();
    }
}
