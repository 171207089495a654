/// <summary>
/// View that can be collected through one parameterless Collect call.
/// </summary>
public interface ICollectableView
{
    void Collect();
}
