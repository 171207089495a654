/// <summary>
/// Four furniture styles, cozy, spartan, fun and classy, valued zero to three.
/// </summary>
public enum FurnitureFlavors
{
    Cozy = 0,
    Spartan = 1,
    Fun = 2,
    Classy = 3,
}
