/*
 * Configures rush hour charges: their number, duration, regeneration time, customer boost and gem
 * cost.
 */
using UnityEngine;
using GymWorld;
namespace RushHour {
    [CreateAssetMenu(fileName = "RushHour", menuName = "Settings/RushHour")]
    public class RushHourSettings : GymWorld.Settings
    {
        public int MaxCharges = 3;

        [Tooltip("in seconds")]
        public int ChargeDuration = 600;

        /// <summary>
        /// 14400 seconds is four hours.
        /// </summary>
        [Tooltip("in seconds")]
        public int ChargeGenerationTime = 14400;

        [Tooltip("multiply max customers by X %")]
        public int MaxCustomerPercentIncrease = 600;

        public int ChargeGemCost = 5;
    }
}
