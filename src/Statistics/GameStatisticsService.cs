using System;
using System.Collections.Generic;
using System.Linq;
using Cloud;
using UniRx;

namespace Statistics
{
    /// <summary>
    /// Keeps, on the save, what the gym page's advanced statistics show: when each staff member was
    /// hired, the coins earned per day of server time, and how many days the last customer tier
    /// took to reach.
    /// </summary>
    public class GameStatisticsService : IGymStatistics, IInitializable
    {
        [Serializable]
        public class State
        {
            public Dictionary<string, DateTime> StaffHiredAt = new Dictionary<string, DateTime>();
            /// <summary>
            /// Coins earned per day, the current day last; IncomeDayStart is when it began.
            /// </summary>
            public List<long> DailyIncome = new List<long>();
            public DateTime IncomeDayStart;
            public DateTime TierReachedAt;
            public int DaysTookToAscend = -1;
        }

        private State _state;
        private SaveGameV1 _saveGame;

        private DateTime Now => _saveGame.ServerTime;

        public void Init()
        {
            var services = Singleton<ServiceLocator>.Instance;
            _saveGame = services.GetService<ICloudLoadSaveService>().GetPlayerData().SaveGame;
            _state = _saveGame.GymStatisticsState;
            if (_state.DailyIncome.Count == 0)
            {
                _state.DailyIncome.Add(0);
                _state.IncomeDayStart = Now;
                _state.TierReachedAt = Now;
            }

            _saveGame.StaffState.StaffContracts.ObserveAdd().Subscribe(e => _state.StaffHiredAt[e.Value.Name] = Now);
            services.GetService<ICoinsService>().CoinsChanged += (verb, coins) =>
            {
                if (verb == CoinsVerb.Earn)
                {
                    UpdateDays();
                    _state.DailyIncome[_state.DailyIncome.Count - 1] += coins;
                }
            };
            _saveGame.CustomerTier.Skip(1).Subscribe(_ =>
            {
                _state.DaysTookToAscend = (Now - _state.TierReachedAt).Days;
                _state.TierReachedAt = Now;
            });
        }

        public string GetLongestHiredStaffMemberName()
        {
            var names = _saveGame.StaffState.StaffContracts.Select(c => c.Name).Where(_state.StaffHiredAt.ContainsKey);
            return names.OrderBy(name => _state.StaffHiredAt[name]).FirstOrDefault();
        }

        public int GetLongestHiredStaffMemberDaysHired()
        {
            return (Now - _state.StaffHiredAt[GetLongestHiredStaffMemberName()]).Days;
        }

        public void Get2DaysIncomeHistory(out long previousDay, out long dayBeforePrevious)
        {
            UpdateDays();
            var days = _state.DailyIncome;
            previousDay = days.Count > 1 ? days[days.Count - 2] : 0;
            dayBeforePrevious = days.Count > 2 ? days[days.Count - 3] : 0;
        }

        public int DaysTookToAscend()
        {
            return _state.DaysTookToAscend;
        }

        /// <summary>
        /// Starts a new day for each whole day of server time passed, keeping the last three.
        /// </summary>
        private void UpdateDays()
        {
            while (Now - _state.IncomeDayStart >= TimeSpan.FromDays(1))
            {
                _state.DailyIncome.Add(0);
                _state.IncomeDayStart = _state.IncomeDayStart.AddDays(1);
            }
            if (_state.DailyIncome.Count > 3)
            {
                _state.DailyIncome.RemoveRange(0, _state.DailyIncome.Count - 3);
            }
        }
    }
}
