using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An entity's footprint on the half-unit collision grid. Each cell is an offset in half-unit steps:
/// a centered matrix counts from the cell under the entity's position (0 is that cell), a non-centered
/// one from the grid corner the entity stands on, so its values skip 0 (1 is the first cell on the
/// positive side, -1 the first on the negative side).
/// </summary>
[Serializable]
public class CollisionMatrix
{
    public bool Centered;
    public Vector2Int[] Matrix = new Vector2Int[0];

    public CollisionMatrix Clone()
    {
        return new CollisionMatrix { Centered = Centered, Matrix = (Vector2Int[])Matrix.Clone() };
    }

    /// <summary>
    /// A new matrix turned by the rotation about the entity's position; this one is left as it is.
    /// </summary>
    public CollisionMatrix RotateCollisionMatrix(Quaternion rotation)
    {
        CollisionMatrix rotated = new CollisionMatrix { Centered = Centered, Matrix = new Vector2Int[Matrix.Length] };
        for (int i = 0; i < Matrix.Length; i++)
        {
            Vector3 offset = rotation * CellOffset(Matrix[i]);
            rotated.Matrix[i] = OffsetToCell(offset.x, offset.z);
        }
        return rotated;
    }

    /// <summary>
    /// World centres of the cells, in Matrix order, at the height of worldPos.
    /// </summary>
    public List<Vector3> GetWorldCollisionPoints(Vector3 worldPos)
    {
        List<Vector3> points = new List<Vector3>(Matrix.Length);
        foreach (Vector2Int cell in Matrix)
        {
            points.Add(worldPos + CellOffset(cell));
        }
        return points;
    }

    Vector3 CellOffset(Vector2Int cell)
    {
        return new Vector3(AxisOffset(cell.x), 0f, AxisOffset(cell.y));
    }

    float AxisOffset(int value)
    {
        if (Centered)
            return value * 0.5f;
        return Math.Sign(value) * (Math.Abs(value) * 0.5f - 0.25f);
    }

    Vector2Int OffsetToCell(float x, float z)
    {
        return new Vector2Int(AxisCell(x), AxisCell(z));
    }

    int AxisCell(float offset)
    {
        if (Centered)
            return Mathf.RoundToInt(offset * 2f);
        return Math.Sign(offset) * Mathf.RoundToInt((Math.Abs(offset) + 0.25f) * 2f);
    }
}
