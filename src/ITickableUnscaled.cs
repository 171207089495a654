/// <summary>
/// Receives a float delta time through TickUnscaled. The method name differs from ITickable's, so
/// one class can implement both.
/// </summary>
public interface ITickableUnscaled
{
    void TickUnscaled(float deltaTime);
}
