/*
 * Runs the rush hour: charges build up on a timer up to a maximum, and spending one starts a rush
 * whose length is set by the settings and the receptionist contract. The three timers and counters
 * live in a State object taken from the save game, so changing them changes the saved data. Init
 * must run before Tick; it loads settings and state, binds IsRushHour to the time left, then
 * credits the time spent offline. Tick counts both timers down each frame.
 */
namespace RushHour
{
    using EntitySelection;
    using UniRx;
    using UnityEngine;

    public class RushHourService : IRushHourService
    {
        public class State
        {
            /// <summary>
            /// Charges, rush time and charge timer are in seconds or counts and are stored with the
            /// save game.
            /// </summary>
            public ReactiveProperty<int> Charges;
            public ReactiveProperty<float> RushTimeLeft;
            public ReactiveProperty<float> TimeUntilChargeGeneration;

            public State()
            {
                Charges = new ReactiveProperty<int>(0);
                RushTimeLeft = new ReactiveProperty<float>(0f);
                TimeUntilChargeGeneration = new ReactiveProperty<float>(0f);
            }
        }

        public ReactiveProperty<bool> IsRushHour { get; private set; }

        /// <summary>
        /// The setting is a percentage, so 25 gives 0.25.
        /// </summary>
        public float MaxCustomerModifier { get { return _rushHourSettings.MaxCustomerPercentIncrease / 100f; } }
        public ReactiveProperty<int> Charges { get { return _state.Charges; } }
        public ReactiveProperty<float> RushTimeLeft { get { return _state.RushTimeLeft; } }
        public ReactiveProperty<float> TimeUntilChargeGeneration { get { return _state.TimeUntilChargeGeneration; } }

        CompositeDisposable _disposables;
        RushHourSettings _rushHourSettings;
        State _state;
        IStaffService _staff;
        IAnalyticsService _analytics;
        UniRx.Subject<bool> _subjectShowHideWidget;

        public RushHourService()
        {
            IsRushHour = new ReactiveProperty<bool>();
            _disposables = new CompositeDisposable();
            _subjectShowHideWidget = new Subject<bool>();
        }

        /// <summary>
        /// Reads the settings and the saved state, keeps IsRushHour in step with the time left,
        /// then catches up the time the game was off.
        /// </summary>
        public void Init()
        {
            var locator = ServiceLocator.Instance;
            _rushHourSettings = locator.GetService<ISettingsService>().Load<RushHourSettings>();
            var playerData = locator.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
            _state = playerData.SaveGame.RushHourState;
            _staff = locator.GetService<IStaffService>();
            _analytics = locator.GetService<IAnalyticsService>();

            // A ReactiveProperty sends its current value on subscribe, so IsRushHour is correct at
            // once, before the offline catch-up changes the time left.
            RushTimeLeft.Subscribe(OnRushTimeLeftChanged).AddTo(_disposables);

            CalculateOfflineChanges((float)playerData.SecondsPassedSinceSave);
        }

        public void Tick(float deltaTime)
        {
            UpdateRushHourTimeLeft(deltaTime);
            UpdateChargeGenerationTime(deltaTime);
        }

        public void Destroy()
        {
            // After this IsRushHour no longer follows RushTimeLeft.
            _disposables.Dispose();
        }

        public void ActivateRushHour()
        {
            // Activating during a rush does nothing, so no charge is spent twice.
            if (IsRushHour.Value)
            {
                return;
            }

            _analytics.TrackRushHourActivation();
            Charges.Value--;

            float timeForRush = _rushHourSettings.ChargeDuration;

            var receptionistContract = _staff.GetContractFor(StaffType.Receptionist);
            if (receptionistContract != null)
                timeForRush += receptionistContract.Value * 60;

            RushTimeLeft.Value = timeForRush;

            // The charge timer sits at 0 while charges are at maximum; spending one restarts it at
            // a full generation period.
            if (TimeUntilChargeGeneration.Value <= 0)
			{
				TimeUntilChargeGeneration.Value = _rushHourSettings.ChargeGenerationTime;
            }
        }

        public void TutorialShowRushWidget()
        {
            // Emits true on the show/hide subject.
            _subjectShowHideWidget.OnNext(true);
        }

        private bool RequiredLevelReached()
        {
            var levelService = ServiceLocator.Instance.GetService<ILevelXPService>();
            // True from level 4 on.
            return levelService.Level.Value > 3;
        }

        private void UpdateRushHourTimeLeft(float deltaTime)
        {
            if (RushTimeLeft.Value <= 0)
            {
                return;
            }

            // Clamped at 0, so the time left never goes negative and IsRushHour switches off
            // exactly when it reaches 0.
            RushTimeLeft.Value = Mathf.Max(0, RushTimeLeft.Value - deltaTime);
        }

        private void UpdateChargeGenerationTime(float deltaTime)
        {
            // At maximum the timer is frozen and not advanced.
            if (Charges.Value == _rushHourSettings.MaxCharges)
            {
                return;
            }

            float newTimeUntilChargeGeneration = TimeUntilChargeGeneration.Value - deltaTime;
            if (newTimeUntilChargeGeneration > 0f)
            {
                TimeUntilChargeGeneration.Value = newTimeUntilChargeGeneration;
                return;
            }

            // Any overshoot of the timer is dropped: with 0.2 s left and a 0.5 s frame, one charge
            // is gained and the timer restarts at the full period.
            Charges.Value++;
            UnityEngine.Debug.Log("#RushHour# Charge Gained");

            if (Charges.Value == _rushHourSettings.MaxCharges)
            {
                TimeUntilChargeGeneration.Value = 0f;
                return;
            }

            TimeUntilChargeGeneration.Value = _rushHourSettings.ChargeGenerationTime;
        }

        private void OnRushTimeLeftChanged(float t)
        {
            IsRushHour.Value = t > 0;
        }

        private void CalculateOfflineChanges(float secondsSinceSave)
        {
            if (RushTimeLeft.Value > 0f)
            {
                RushTimeLeft.Value = Mathf.Max(0, RushTimeLeft.Value - secondsSinceSave);
                UnityEngine.Debug.Log("#RushHour# Rush Time Left " + RushTimeLeft.Value);
            }

            if (Charges.Value >= _rushHourSettings.MaxCharges)
            {
                UnityEngine.Debug.Log("#RushHour# Already at Max Charges");
                return;
            }

            // Whole generation periods that fit into the offline time each give one charge, capped
            // at the maximum.
            var chargesEarnedDuringLeaveTime = Mathf.FloorToInt(secondsSinceSave / _rushHourSettings.ChargeGenerationTime);
            Charges.Value = Mathf.Min(_rushHourSettings.MaxCharges, Charges.Value + chargesEarnedDuringLeaveTime);
            UnityEngine.Debug.Log("#RushHour# Gained " + (Charges.Value + chargesEarnedDuringLeaveTime) + " charges offline. Total charges set to " + Charges.Value);

            if (Charges.Value == _rushHourSettings.MaxCharges)
            {
                TimeUntilChargeGeneration.Value = 0;
                return;
            }
            // A timer of 0 means it was idle, so the first charge is counted as a full period
            // away.
            var timeUntilFirstChargeGenerated = (TimeUntilChargeGeneration.Value == 0f) ? _rushHourSettings.ChargeGenerationTime : TimeUntilChargeGeneration.Value;

            var chargeGenerationTimeSpentOffline = secondsSinceSave - (chargesEarnedDuringLeaveTime * _rushHourSettings.ChargeGenerationTime);
            // Example with period 600, maximum 5, 1 charge, 100 s on the timer and 1500 s offline:
            // 2 charges are earned, which makes 3; 300 s remain, and 100 - 300 = -200.
            var timeUntilNextHeartGenerated = timeUntilFirstChargeGenerated - chargeGenerationTimeSpentOffline;

            if (timeUntilNextHeartGenerated >= 0f)
            {
                TimeUntilChargeGeneration.Value = timeUntilNextHeartGenerated;
                return;
            }

            Charges.Value++;
            UnityEngine.Debug.Log("#RushHour# Gained a charge from leftover time");

            if (Charges.Value == _rushHourSettings.MaxCharges)
            {
                TimeUntilChargeGeneration.Value = 0;
                return;
            }

            // Continuing the example, the negative remainder earns a fourth charge, and the timer
            // becomes 600 + (-200) = 400.
            TimeUntilChargeGeneration.Value = _rushHourSettings.ChargeGenerationTime + timeUntilNextHeartGenerated;
        }
    }
}
