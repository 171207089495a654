/*
 * Lists the visual effects and plays one at a world position. The position defaults to the zero
 * vector when omitted.
 */
using UnityEngine;

public enum VFX
{
    RewardConfetti,
    AscensionConfetti,
    CoinCollect,
    CrownCollect,
    XpCollect,
    DustOnPlacement,
    GoTo,
    UseEntity
}

public interface IVFXService : IService
{
    void Play(VFX effect, Vector3 worldPos = default(Vector3));
}
