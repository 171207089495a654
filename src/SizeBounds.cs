/*
 * Serializable X and Z bounds, each held as a Vector2.
 */
using System;
using UnityEngine;

[Serializable]
public struct SizeBounds
{
    public Vector2 Xbound;
    public Vector2 Zbound;
}
