/*
 * Holds cleanliness tuning: deterioration rates online and offline, the income penalty values, and
 * the cleaning supply capacity, recharge, effectiveness and gem cost.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "RenneTro", menuName = "Settings/RenneTro")]
public class RenneTroSettings : GymWorld.Settings
{
    public int CleanlinessDeteriorationOnlinePerSec = 15;
    public int CleanlinessDeteriorationOfflinePerSec = 360;
    
    /// <summary>
    /// Range keeps these fractions between 0 and 1 in the inspector.
    /// </summary>
    [Range(0f, 1f)]
    public float IncomeDecreaseUnderGymCleanliness = 0.5f;

    public float IncomeDecreasePerPercentDirtRatio = 1;
    
    public int CleaningSuppliesMax = 3;
    public int CleaningSuppliesRechargePerHour = 2;
    
    [Range(0f, 1f)]
    public float CleaningSuppliesEffectivenessDelta = 0.15f;
    
    [Range(0f, 1f)]
    public float CleaningSuppliesEffectivenessBase = 0.25f;

    public int CleaningSuppliesGemCost = 5;
}
