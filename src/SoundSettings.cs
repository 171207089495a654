/*
 * Holds the audio player prefabs, the music and effect sound lists, the maximum music volume and
 * the cross-fade duration. The Range bounds apply only when editing in the inspector.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "Sound", menuName = "Settings/Sound")]
public class SoundSettings : GymWorld.Settings
{
    [Header("Prefabs")]
    public GameObject BgmPlayer;
    public GameObject SfxPlayer;

    [Header("Sound Files")]
    public Sound[] AllBgm;
    public Sound[] AllSfx;

    [Header("Settings")]
    [Range(0f, 1f)]
    public float MaxBgmVolume = 0.5f;
    [Range(0.1f, 3f)]
    public float CrossFadeDuration = 2f;
}
