/*
 * Holds customer tuning values: speed-up times, the preferred furniture bonus, regular customer
 * behaviour and injury timing and costs. The asset also implements IEntity, so it can be passed
 * wherever that interface is expected.
 */
using System;
using AI;
using GymWorld;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Customer", menuName = "Settings/Customer")]
public class CustomerSettings : GymWorld.Settings, IEntity
{
    [Tooltip("Index is stamina tier")]
    public float[] TimeLeftToSpeedUp;
            
    public float PreferedFurnitureBonusMultiplier = 2;
    [Header("Regular Customer Settings")]
    public int RegularUpgradeStaminaTypeAfter = 3;
    public int RegularShowBubbleAfterSecondsIdle = 120;
    public int RegularCompetitionComplainAfterTime = 172800;

    [Header("Injuries")]
    public float RegularInjuryRecoveryBaseDuration = 5 * 60;

    public float RegularInjuryExtraTimeWithoutMasseuse = 45 * 60;
    public int RegularInjurySpeedUpGemCost = 2;
    public int RegularInjuryIntenseExtraTime = 120;
    public int RegularInjuryHarshExtraTime = 300;
    /// <summary>
    /// The base roll is kept as text, not as a number.
    /// </summary>
    public string RegularInjuryBaseRoll = "1d6";
    public float RegularInjuryMultiplier = 2;
    public int AllowInjuryAtLevel = 5;
}
