/*
 * Sets the speed of the collect effect.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Vfx", menuName = "Settings/VFX")]
public class VFXSettings : GymWorld.Settings
{
    public float CollectEffectSpeed = 20f;
}
