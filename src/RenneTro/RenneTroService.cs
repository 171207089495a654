/*
 * Models how clean the gym is, as a value from 0 to 1, together with a stock of cleaning supplies
 * that refills over time. Init loads the saved state and applies the decay that happened while the
 * game was off. Tick then lowers cleanliness by 1% per interval, pausing while the janitor's
 * cleaning timer runs, and recharges supplies up to a maximum. CleanGym spends one supply to raise
 * cleanliness by an amount based on the janitor's stars. IncomeRecalculate cuts income once
 * cleanliness falls to or below a threshold.
 */
using System;
using UnityEngine;
using UniRx;
using Cloud;
using RenneTro;

namespace RenneTro {

    public class RenneTroService : IRenneTroService {
        /// <summary>
        /// The new-game defaults are full cleanliness, no supplies and a zero timer.
        /// </summary>
        public class State {
            public ReactiveProperty<float> GymCleanliness;
            public ReactiveProperty<int> CleaningSupplies;
            public ReactiveProperty<float> CleaningSuppliesRechargeTimer;

            public State() {
                GymCleanliness = new ReactiveProperty<float>(1f);
                CleaningSupplies = new ReactiveProperty<int>(0);
                CleaningSuppliesRechargeTimer = new ReactiveProperty<float>(0f);
            }
        }

        /// <summary>
        /// Seconds gathered toward the next 1% cleanliness drop.
        /// </summary>
        private float _timeAccumulator = 0f;
        /// <summary>
        /// Seconds needed per supply: 6 per hour gives 3600 / 6 = 600.
        /// </summary>
        private float _cleaningSuppliesRechargePerSeconds;
        private IStaffService _staffService;
        private State _state;
        private RenneTroSettings _settings;
        private Subject<Unit> _cleaningSubject;
        private CompositeDisposable _disposables;
        private IAnalyticsService _analytics;

        public ReactiveProperty<float> GymCleanliness => _state.GymCleanliness;
        public ReactiveProperty<int> CleaningSupplies => _state.CleaningSupplies;
        public ReactiveProperty<float> CleaningSuppliesRechargeTimer => _state.CleaningSuppliesRechargeTimer;

        public IObservable<Unit> OnGymCleaned() => _cleaningSubject;

        /// <summary>
        /// Reads the settings and the saved state, then takes off the cleanliness lost while the
        /// game was off, one percent per CleanlinessDeteriorationOfflinePerSec seconds.
        /// </summary>
        public void Init() {
            var locator = ServiceLocator.Instance;
            _settings = locator.GetService<ISettingsService>().Load<RenneTroSettings>();
            var playerData = locator.GetService<ICloudLoadSaveService>().GetPlayerData();
            _state = playerData.SaveGame.RenneTroServiceState;
            _staffService = locator.GetService<IStaffService>();
            _analytics = locator.GetService<IAnalyticsService>();
            _cleaningSubject = new Subject<Unit>();
            _disposables = new CompositeDisposable();
            _cleaningSuppliesRechargePerSeconds = 3600f / _settings.CleaningSuppliesRechargePerHour;

            // Example: 3600 s offline with one step per 60 s gives 60 steps, so cleanliness drops
            // by 0.60, floored at 0.
            var offlineSteps = Mathf.FloorToInt((float)playerData.SecondsPassedSinceSave / _settings.CleanlinessDeteriorationOfflinePerSec);
            GymCleanliness.Value = Mathf.Max(0, GymCleanliness.Value - offlineSteps * 0.01f);
        }

        public void Tick(float deltaTime) {
            _timeAccumulator += deltaTime;
            if (_staffService.JanitorCleaningTimer.Value > 0) {
                // Undoing the addition keeps the accumulator still, which pauses decay while the
                // janitor is cleaning.
                _timeAccumulator -= deltaTime;
            }
            // At most one 1% drop per Tick; any leftover time carries over, so a long frame is
            // worked off over later ticks.
            if (_timeAccumulator >= _settings.CleanlinessDeteriorationOnlinePerSec) {
                GymCleanliness.Value = Mathf.Max(0, GymCleanliness.Value - 0.01f);
                _timeAccumulator -= _settings.CleanlinessDeteriorationOnlinePerSec;
            }

            // At the maximum the recharge timer stops counting.
            if (CleaningSupplies.Value >= _settings.CleaningSuppliesMax)
                return;
            var rechargeTimeLeft = CleaningSuppliesRechargeTimer.Value - deltaTime;
            if (rechargeTimeLeft < 0) {
                // The overshoot carries into the next period, and only one supply is added per
                // tick: with a 600 s period, timer 0.01 and deltaTime 0.02, the new timer is -0.01
                // + 600 = 599.99.
                rechargeTimeLeft += _cleaningSuppliesRechargePerSeconds;
                // Put the new supplies into the storage.
                CleaningSupplies.Value++;
                Debug.Log("#RenneTro# Cleaning supplies recharge  CleaningSuppliesRechargeTimer.Value " + rechargeTimeLeft);
            }
            CleaningSuppliesRechargeTimer.Value = rechargeTimeLeft;
        }

        public void Destroy() {
            _disposables.Dispose();
        }

        public void CleanGym() {
            var janitorRecord = _staffService.GetContractFor(StaffType.Janitor);
            _analytics.TrackGymClean(GymCleanliness.Value);
            // Effectiveness is calculated as such: base effectiveness plus delta effectiveness per starLevel (of janitor).
            var cleaningEfectiveness = _settings.CleaningSuppliesEffectivenessBase + janitorRecord.StarLevel * _settings.CleaningSuppliesEffectivenessDelta;
            Debug.Log("#RenneTro# Gym cleaned for " + cleaningEfectiveness);
            GymCleanliness.Value = Mathf.Min(1, GymCleanliness.Value + cleaningEfectiveness);
            // The timer was frozen while supplies were full, so it restarts with a full period
            // before the decrement lets Tick resume recharging.
            if (CleaningSupplies.Value == _settings.CleaningSuppliesMax) {
                CleaningSuppliesRechargeTimer.Value = _cleaningSuppliesRechargePerSeconds;
            }
            CleaningSupplies.Value--;
            _cleaningSubject.OnNext(Unit.Default);
        }

        public int IncomeRecalculate(int income) {
            // At exactly the threshold the else branch runs with a zero difference, so income is
            // unchanged. Example: threshold 0.5, cleanliness 0.25, ratio 2 and income 100 give 100
            // - (int)(100 × 0.25 × 2) = 50.
            if (GymCleanliness.Value > _settings.IncomeDecreaseUnderGymCleanliness)
                return income;
            else
                return income - (int)(income * (_settings.IncomeDecreaseUnderGymCleanliness - GymCleanliness.Value) * _settings.IncomeDecreasePerPercentDirtRatio);
        }
    }
}
