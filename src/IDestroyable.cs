/// <summary>
/// Lifecycle hook with a single Destroy call for teardown.
/// </summary>
public interface IDestroyable
{
    void Destroy();
}
