/*
 * Serializable pair of a sound name and its AudioClip.
 */
using System;
using UnityEngine;

[Serializable]
public struct Sound
{
    public string Name;
    public AudioClip SoundFile;
}
