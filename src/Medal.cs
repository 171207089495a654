/// <summary>
/// Medal ranks with Gold at 0 and None last at 3, so the default value is Gold, not None.
/// </summary>
public enum Medal
{
    Gold,
    Silver,
    Bronze,
    None
}
