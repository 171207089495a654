using UnityEngine;
using UniRx;

public interface IGymProfileService : IService
{
    /// <summary>
    /// Name and portrait are reactive so the UI can follow changes to either.
    /// </summary>
    ReactiveProperty<string> GymName { get; }
    ReactiveProperty<Sprite> GymPortrait { get; }
}
