/// <summary>
/// asyncUpdate defaults to false, so the non-async path is the default.
/// </summary>
public interface IGymNavMeshBuilder : IService
{
    /// <summary>
    /// Call this method when major changed to the gym nav mesh are needed. e.g new icon added which required to update the nav mesh.
    /// </summary>
    void UpdateNavMesh(bool asyncUpdate = false);
}
