/*
 * Plays sound effects and background music by name, each with its own reactive volume.
 */
using UniRx;


public interface ISoundService : IService
{
    ReactiveProperty<float> BgmVolume { get; set; }
    ReactiveProperty<float> SfxVolume { get; set; }

    void PlaySfx(string name);
    void PlayBgm(string name);
}
