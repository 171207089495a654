using System;

/// <summary>
/// Serializable so Unity serializes these flags when the struct is used as a field.
/// </summary>
[Serializable]
public struct FeaturesMatrix
{
    public bool Rushhour;
    public bool Dirtday;
}
