using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The logical placement grid: cells half a unit wide holding the placed floors, the other entities,
/// the walls and the temporary floor of a room preview. Placement checks run on it, not on physics.
/// </summary>
public class CollisionService : IService
{
    readonly Dictionary<Vector2Int, EntityView> _floors = new Dictionary<Vector2Int, EntityView>();
    readonly Dictionary<Vector2Int, EntityView> _entities = new Dictionary<Vector2Int, EntityView>();
    readonly Dictionary<Vector2Int, Wall> _walls = new Dictionary<Vector2Int, Wall>();
    readonly HashSet<Vector2Int> _tempFloors = new HashSet<Vector2Int>();

    /// <summary>
    /// Floors fill the floor grid, everything else the entity grid. Only one level is built, so
    /// secondFloor is not used.
    /// </summary>
    public void AddEntity(EntityView view, CollisionMatrix matrix, bool secondFloor)
    {
        var grid = view.Entity is Floor ? _floors : _entities;
        foreach (Vector3 point in matrix.GetWorldCollisionPoints(view.transform.position))
        {
            grid[Cell(point)] = view;
        }
    }

    /// <summary>
    /// Frees the cells of the matrix that the view holds.
    /// </summary>
    public void RemoveEntity(EntityView view, CollisionMatrix matrix)
    {
        var grid = view.Entity is Floor ? _floors : _entities;
        foreach (Vector3 point in matrix.GetWorldCollisionPoints(view.transform.position))
        {
            Vector2Int cell = Cell(point);
            EntityView held;
            if (grid.TryGetValue(cell, out held) && held == view)
                grid.Remove(cell);
        }
    }

    public EntityView GetEntityAt(Vector3 pos)
    {
        EntityView view;
        return _entities.TryGetValue(Cell(pos), out view) ? view : null;
    }

    public EntityView GetFloorAt(Vector3 pos, bool secondFloor)
    {
        EntityView view;
        return _floors.TryGetValue(Cell(pos), out view) ? view : null;
    }

    /// <summary>
    /// Placed floor or the temporary floor of a room preview.
    /// </summary>
    public bool IsFloorAt(Vector3 pos)
    {
        Vector2Int cell = Cell(pos);
        return _floors.ContainsKey(cell) || _tempFloors.Contains(cell);
    }

    public void AddTempFloorCollision(Vector3 pos)
    {
        _tempFloors.Add(Cell(pos));
    }

    public void RemoveTempCollisions()
    {
        _tempFloors.Clear();
    }

    public void AddWall(Wall wall)
    {
        _walls[Cell(wall.transform.position)] = wall;
    }

    public Wall GetWallAt(Vector3 pos)
    {
        Wall wall;
        return _walls.TryGetValue(Cell(pos), out wall) ? wall : null;
    }

    public void RemoveAllWalls()
    {
        _walls.Clear();
    }

    /// <summary>
    /// Marks the cells with no floor under them.
    /// </summary>
    public void GetNoFloorCollisions(Vector3 pos, CollisionMatrix matrix, int layer, bool[] collisions)
    {
        Mark(pos, matrix, collisions, cell => !_floors.ContainsKey(cell));
    }

    /// <summary>
    /// Marks the cells another entity already holds.
    /// </summary>
    public void GetEntityCollisions(Vector3 pos, CollisionMatrix matrix, int layer, bool[] collisions)
    {
        Mark(pos, matrix, collisions, cell => _entities.ContainsKey(cell));
    }

    /// <summary>
    /// Marks the cells that already have floor (placing a floor tile).
    /// </summary>
    public void GetFloorCollisions(Vector3 pos, CollisionMatrix matrix, int layer, bool[] collisions)
    {
        Mark(pos, matrix, collisions, cell => _floors.ContainsKey(cell) || _tempFloors.Contains(cell));
    }

    /// <summary>
    /// Marks the cells whose floor is not of the given type; no type means any floor will do.
    /// </summary>
    public void GetCollisionsFloorAtOfType(Vector3 pos, CollisionMatrix matrix, FloorType? floorType, int layer, bool[] collisions)
    {
        if (floorType == null)
            return;
        Mark(pos, matrix, collisions, cell =>
        {
            EntityView floor;
            return !_floors.TryGetValue(cell, out floor) || ((Floor)floor.Entity).FloorType != floorType.Value;
        });
    }

    void Mark(Vector3 pos, CollisionMatrix matrix, bool[] collisions, System.Func<Vector2Int, bool> isBlocked)
    {
        List<Vector3> points = matrix.GetWorldCollisionPoints(pos);
        for (int i = 0; i < points.Count; i++)
        {
            if (isBlocked(Cell(points[i])))
                collisions[i] = true;
        }
    }

    /// <summary>
    /// Cell index of a world point; the small bias keeps points a rounding error below a cell edge
    /// in the cell they belong to.
    /// </summary>
    static Vector2Int Cell(Vector3 pos)
    {
        return new Vector2Int(Mathf.FloorToInt(pos.x * 2f + 0.01f), Mathf.FloorToInt(pos.z * 2f + 0.01f));
    }
}
