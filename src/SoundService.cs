/*
 * Plays background music and sound effects by name, using clips listed in the sound settings.
 * Music uses two players: a crossfade starts the new clip on player 1 and tweens the volumes
 * across. It then stops player 0 and swaps the two, so index 0 holds the playing track again. Each
 * effect gets a fresh instance of the effect prefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UniRx;

public class SoundService : ISoundService, IInitializable
{
    Dictionary<string, AudioClip> _allBgmSounds;
    Dictionary<string, AudioClip> _allSfxSounds;
    ReactiveProperty<float> _bgmVolume;
    ReactiveProperty<float> _sfxVolume;
    AudioSource[] _bgmPlayers;
    GameObject _sfxPrefab;
    SoundSettings _soundSettings;

    public ReactiveProperty<float> BgmVolume
    {
        get { return _bgmVolume; }
        set { _bgmVolume = value; }
    }

    public ReactiveProperty<float> SfxVolume
    {
        get { return _sfxVolume; }
        set { _sfxVolume = value; }
    }

    /// <summary>
    /// Clips by name from the settings, two background music players for crossfades, and the
    /// volumes the settings widget saved in PlayerPrefs.
    /// </summary>
    public void Init()
    {
        _soundSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<SoundSettings>();
        _allBgmSounds = _soundSettings.AllBgm.ToDictionary(sound => sound.Name, sound => sound.SoundFile);
        _allSfxSounds = _soundSettings.AllSfx.ToDictionary(sound => sound.Name, sound => sound.SoundFile);

        _bgmPlayers = new AudioSource[2];
        for (int i = 0; i < _bgmPlayers.Length; i++)
        {
            _bgmPlayers[i] = UnityEngine.Object.Instantiate(_soundSettings.BgmPlayer).GetComponent<AudioSource>();
        }
        _sfxPrefab = _soundSettings.SfxPlayer;

        // Volumes default to 1 when nothing has been saved. Only music volume changes are pushed
        // to a player, because effect volume is read as each effect spawns.
        _bgmVolume = new ReactiveProperty<float>(PlayerPrefs.GetFloat("BgmVolume", 1));
        _sfxVolume = new ReactiveProperty<float>(PlayerPrefs.GetFloat("SfxVolume", 1));
        _bgmVolume.Subscribe(OnBgmVolumeChanged);
    }

    public void PlayBgm(string name)
    {
        if (!_allBgmSounds.ContainsKey(name))
        {
            return;
        }

        CrossfadeBGM(name);
    }

    public void CrossfadeBGM(string name)
    {
        // Finish any running crossfade first so its swap happens before the next fade begins.
        DOTween.Kill(this, true);
        // When nothing is playing there is nothing to fade from, so the clip starts straight away
        // on player 0 at its current volume.
        if (!_bgmPlayers[0].isPlaying && !_bgmPlayers[1].isPlaying)
        {
            _bgmPlayers[0].clip = _allBgmSounds[name];
            _bgmPlayers[0].Play();
            return;
        }

        // Target loudness is the user volume scaled by the settings cap. For example, 0.5 times a
        // cap of 0.8 gives 0.4, which the old track fades from and the new track fades to.
        float maxSound = BgmVolume.Value * _soundSettings.MaxBgmVolume;

        _bgmPlayers[0].volume = maxSound;
        _bgmPlayers[1].volume = 0.0f;

        _bgmPlayers[1].clip = _allBgmSounds[name];
        _bgmPlayers[1].Play();

        // The tween moves val from 0 to maxSound over the crossfade duration and ignores time
        // scale. It is tagged with this service, so the Kill call above can complete it early.
        DOTween.To(
                val =>
                {
                    _bgmPlayers[0].volume = maxSound - val;
                    _bgmPlayers[1].volume = val;
                }
                , 0
                , maxSound
                , _soundSettings.CrossFadeDuration)
            .SetUpdate(true)
            .SetId(this)
            .OnComplete(() =>
            {
                _bgmPlayers[0].Stop();
                _bgmPlayers[1].volume = maxSound;

                var temp = _bgmPlayers[0];
                _bgmPlayers[0] = _bgmPlayers[1];
                _bgmPlayers[1] = temp;
            });
    }

    public void PlaySfx(string name)
    {
        if (!_allSfxSounds.ContainsKey(name))
        {
            return;
        }

        var audioSource = UnityEngine.Object.Instantiate(_sfxPrefab).GetComponent<AudioSource>();
        audioSource.volume = _sfxVolume.Value;
        audioSource.clip = _allSfxSounds[name];
        audioSource.Play();
    }

    void OnBgmVolumeChanged(float volume)
    {
        // Only the current player at index 0 is rescaled.
        _bgmPlayers[0].volume = volume * _soundSettings.MaxBgmVolume;
    }
}
