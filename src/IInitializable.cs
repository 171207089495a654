/// <summary>
/// Lifecycle hook with one Init call, separate from ILateInitializable's LateInit.
/// </summary>
public interface IInitializable
{
    void Init();
}
