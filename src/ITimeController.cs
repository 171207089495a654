/*
 * Tracks time since game start reactively and pauses, with a flag that says whether time stops.
 */
using UniRx;

public interface ITimeController : IService
{
    ReactiveProperty<float> TimeSinceGameStart { get; }
    bool IsPaused { get; }
    void Pause(bool stopTime);
}
