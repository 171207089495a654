/*
 * Holds staff prefabs and materials, contract extension texts and roll, personal trainer bonuses
 * and timings, and janitor cleaning timings.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Staff", menuName = "Settings/Staff")]
public class StaffSettings : GymWorld.Settings
{
    public GameObject[] StaffMembersPrefabs;
    public Material[] MaleStaffMembersBodyMaterial;
    public Material[] FemaleStaffMembersBodyMaterial;

    [Header("StaffSelection")]
    public string CannotExtendContractTitle;
    public string CannotExtendContractMessage;
    /// <summary>
    /// The roll is stored as text, not as a number.
    /// </summary>
    public string ContractExtensionDiceRoll = "2d20";

    [Header("PersonalTrainerBonuses")]
    public int PersonalTrainerBonusIntense = 5;
    public int PersonalTrainerBonusHarsh = 10;
    /// <summary>
    /// Defaults to 120 seconds, which is two minutes.
    /// </summary>
    public int PersonalTrainerWaitSeconds = 2 * 60;
    public int PersonalTrainerComplainSeconds = 10;

    [Header("JanitorCleaning")]
    public int JanitorCleaningTime = 8 * 60;
    public int JanitorClean1SpotSeconds = 20;
    public float BroomEffectStayInPlaceSeconds = 5f;
}
