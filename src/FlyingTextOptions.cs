using UnityEngine;

/// <summary>
/// What a flying text shows and where: a signed value with the icon of its type, rising from a
/// world position.
/// </summary>
public struct FlyingTextOptions
{
    public Vector3 WorldPos;
    public FlyingTextType Type;
    public int Value;
}
