/// <summary>
/// Three stat names: Strength at 0, Speed at 1 and Beauty at 2.
/// </summary>
public enum StatName
{
    Strength,
    Speed,
    Beauty
}
