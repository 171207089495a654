/// <summary>
/// Decoration categories: visual, audio and aroma, valued zero to two.
/// </summary>
public enum DecorationType
{
    Visual = 0,
    Audio = 1,
    Aroma = 2,
}
