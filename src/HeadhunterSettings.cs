/*
 * Holds headhunter cost scaling factors and the duration of the item flip animation.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "HeadhunterSettings", menuName = "Settings/Headhunter")]
public class HeadhunterSettings : GymWorld.Settings
{
    public float LevelCostMultiplier;
    public float BoughtContractsDivisor;
    public float ItemFlipAnimationTime = 1f;
}
