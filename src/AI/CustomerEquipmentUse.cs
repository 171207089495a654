/*
 * Holds a customer's current equipment or furniture target and the state of its timed use, which
 * the customer behaviours share through the entity container.
 */
using System;
using UnityEngine;

namespace AI {
    public class CustomerEquipmentUse : IEntity {
        public bool SpeedUp;

        private UsableEntityView _target; 
        
        private CustomerSettings _settings;
        
        public CustomerEquipmentUse(CustomerSettings settings) {
            _settings = settings;
            // A countdown of -1 marks no use in progress; UseEquipment starts a new timer only
            // from a negative value.
            UsageCountdown = new UniRx.ReactiveProperty<float>(-1);
            Target = null;
            SpeedUp = false;
        }

        public UniRx.ReactiveProperty<float> UsageCountdown { get; private set; }

        public float TimeLeftToSpeedUp { get {
                // Needs a Target; the stamina type's number indexes the per-type thresholds in the
                // settings.
                var staminaType = (int) Target.Equipment.Usable.StaminaChange.Type;
                return _settings.TimeLeftToSpeedUp[staminaType];
            }
        }
        
        public float PreferedFurnitureBonusMultiplier => _settings.PreferedFurnitureBonusMultiplier;
        
        public UsableEntityView Target {
            get => _target;
            set {
                _target = value;
                // Clearing the target also ends the using state, so the two cannot disagree after
                // unstraddling.
                if (_target == null) {
                    IsUsingEquipment = false;
                }
            }
        }
        
        public bool IsUsingEquipment { get; set; }
        
        /// <summary>
        /// Not created here; it must be assigned before UseEquipment writes its Value.
        /// </summary>
        public UniRx.ReactiveProperty<bool> IsSpeedUpButtonEnabled { get; set; }
    }
}
