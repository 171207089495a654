/// <summary>
/// Highlight layer identifiers: tutorial at zero, entity placer one, decoration two.
/// </summary>
public enum HighlightLayer
{
    Tutorial = 0,
    EntityPlacer = 1,
    Decoration = 2,
}
