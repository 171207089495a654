/// <summary>
/// Marker for everything the ServiceLocator holds.
/// </summary>
public interface IService
{
}
