/// <summary>
/// Four body shape categories with explicit values zero through three.
/// </summary>
public enum BodyShapes
{
    Skinny = 0,
    Normal = 1,
    Athletic = 2,
    Fat = 3,
}
