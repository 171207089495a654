/*
 * Gym profile contract: reactive name and portrait plus the assigned regular's stats and
 * appearance, each held in its own ReactiveProperty that can be subscribed to independently.
 */
using UnityEngine;
using UniRx;

public interface IGymProfileService : IService
{
    ReactiveProperty<string> GymName { get; }
    ReactiveProperty<Sprite> GymPortrait { get; }

    /// <summary>
    /// Looks and stats of the regular assigned to the gym.
    /// </summary>
    ReactiveProperty<RegularStats> GymStats { get; }
    ReactiveProperty<CustomerSex> GymCustomerSex { get; }
    ReactiveProperty<int> GymVipLevel { get; }
    /// <summary>
    /// Skin color is a single float, while hair and outfit use full Color values.
    /// </summary>
    ReactiveProperty<float> GymSkinColor { get; }
    ReactiveProperty<Color> GymHairColor { get; }
    /// <summary>
    /// Hair style, glasses, hat, scar and eyebrows are plain integers.
    /// </summary>
    ReactiveProperty<int> GymHairStyle { get; }
    ReactiveProperty<int> GymGlasses { get; }
    ReactiveProperty<int> GymHat { get; }
    ReactiveProperty<Color> GymOutfit { get; }
    ReactiveProperty<int> GymScar { get; }
    ReactiveProperty<int> GymEyebrows { get; }
}
