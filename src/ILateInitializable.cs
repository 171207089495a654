/// <summary>
/// Lifecycle hook with a single LateInit call, distinct from Init.
/// </summary>
public interface ILateInitializable
{
    void LateInit();
}
