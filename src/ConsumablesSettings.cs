/*
 * Sets how long a consumable lasts, in whole hours.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "ConsumablesSettings", menuName = "Settings/ConsumablesSettings")]
public class ConsumablesSettings : GymWorld.Settings
{
    [Tooltip("In hours")]
    public int Duration = 72;
}
