/// <summary>
/// Receives a tick carrying a float delta time, as the counterpart of ITickableUnscaled.
/// </summary>
public interface ITickable
{
    void Tick(float deltaTime);
}
