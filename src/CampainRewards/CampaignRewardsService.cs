/*
 * Runs a 21-day daily reward cycle whose state lives in the player's cloud save. Init must run
 * before anything else: it fetches analytics, the saved State and the reward list from the service
 * locator, stamps the start time on first use, derives the current 1-based day and rolls into a
 * new cycle once day 21 is passed. GetRewardStateForDay classifies any day against the current
 * one, and ClaimCurrentDayReward flags the day, notifies subscribers, grants one reward from that
 * day's entry, shows a dialog and reports to analytics. Days are 1-based throughout and index the
 * arrays as day - 1.
 */
using System;
using System.Collections.Generic;
using Cloud;
using DialogBox;
using Quests;
using UniRx;
using UnityEngine;

namespace CampainRewards
{
    public class CampaignRewardsService : ICampaignRewardsService
    {
        /// <summary>
        /// Serializable because it is stored inside the saved game, so changes to it persist with
        /// the player's data.
        /// </summary>
        [Serializable]
        public class State
        {
            /// <summary>
            /// DateTime.MinValue means the campaign has not begun; Init replaces it with the
            /// current time.
            /// </summary>
            public DateTime CampaignStart = DateTime.MinValue;
            /// <summary>
            /// One flag per campaign day, read and written at index day - 1.
            /// </summary>
            public bool[] RewardsClaimed = new bool[DaysInCampaign];
        }

        private const int DaysInCampaign = 21;

        private IAnalyticsService _analytics;

        /// <summary>
        /// The same object held by the save data, so claims and start resets written here change
        /// the saved state.
        /// </summary>
        private CampaignRewardsService.State _state;
        /// <summary>
        /// The list must hold an entry at index _currentDay - 1 for every day that can be claimed.
        /// </summary>
        private List<CampaignRewardData> _rewardData;

        /// <summary>
        /// Stays in the range 1 to 21 after Init, because of the wrap that follows.
        /// </summary>
        private int _currentDay;

        private readonly Subject<Unit> _onRewardClaimedSubject;

        public CampaignRewardsService()
        {
            _onRewardClaimedSubject = new Subject<Unit>();
        }

        public void Init()
        {
            _analytics = ServiceLocator.Instance.GetService<IAnalyticsService>();

            _state = ServiceLocator.Instance.GetService<CloudLoadSaveService>().GetPlayerData().SaveGame.CampaignServiceState;
            _rewardData = ServiceLocator.Instance.GetService<ISettingsService>().GetCampaignRewards();
            
            if(_state.CampaignStart == DateTime.MinValue)
            {
                _state.CampaignStart = DateTime.Now;
            }

            // Uses local time; the truncating cast below means 30 hours (1.25 days) gives day 2.
            TimeSpan timePassedSinceCampaignStart = DateTime.Now - _state.CampaignStart;

            //day = 1, if we just started the campaign
            _currentDay = (int)timePassedSinceCampaignStart.TotalDays + 1;

            // Days past the end wrap around: day 22 becomes day 1, and day 45 becomes (44 % 21) +
            // 1 = 3. The start is moved back by currentDay - 1 days so later runs compute the same
            // day, and the new cycle starts with nothing claimed.
            if (_currentDay > DaysInCampaign)
            {
                _currentDay = (_currentDay - 1) % DaysInCampaign + 1;
                _state.CampaignStart = DateTime.Now - TimeSpan.FromDays(_currentDay - 1);
                _state.RewardsClaimed = new bool[DaysInCampaign];
                Debug.LogFormat("#CampaignRewards# Start date reset");
            }
        }

        /// <summary>
        /// The day must be 1 to 21, because its flag is read before any comparison is made.
        /// </summary>
        public RewardState GetRewardStateForDay(int day)
        {
            bool isClaimed = IsRewardClaimedFor(day);

            if (_currentDay == day)
            {
                return isClaimed ? RewardState.Claimed : RewardState.Unclaimed;
            }
            else if (day < _currentDay)
            {
                // A past day that was never claimed is Missed; a claimed day, past or current, is
                // Claimed.
                return isClaimed ? RewardState.Claimed : RewardState.Missed;
            }

            // Any day after the current one is Future, whatever its flag says.
            return RewardState.Future;
        }

        public void ClaimCurrentDayReward()
        {
            Debug.LogFormat("#CampaignRewards# Reward claimed for day " + _currentDay);

            // The flag is set and subscribers are notified before the reward is built, so
            // listeners already see the day as claimed.
            ClaimRewardFor(_currentDay);

            _onRewardClaimedSubject.OnNext(Unit.Default);

            CampaignRewardData rewardData = _rewardData[_currentDay - 1];

            RewardInfo rewardInfo;

            // Only one reward is granted, with coins first, then gems, then a contract; an entry
            // with 100 coins and 5 gems gives only the 100 coins.
            if (rewardData.Coins > 0)
            {
                ValueReward valueReward = ScriptableObject.CreateInstance<ValueReward>();
                valueReward.Reward = ValueReward.Type.Coins;
                valueReward.Quantity = rewardData.Coins;
                rewardInfo = valueReward.GetRewardInfoAndAward();
            }
            else if (rewardData.Gems > 0)
            {
                ValueReward valueReward = ScriptableObject.CreateInstance<ValueReward>();
                valueReward.Reward = ValueReward.Type.Gems;
                valueReward.Quantity = rewardData.Gems;
                rewardInfo = valueReward.GetRewardInfoAndAward();
            }
            else
            {
                ContractReward contractReward = ScriptableObject.CreateInstance<ContractReward>();

                if (rewardData.ContractDay1Reward > 0)
                {
                    contractReward.ContractLength = ContractLength.OneDay;
                    contractReward.Amount = rewardData.ContractDay1Reward;
                }
                else if (rewardData.ContractDay2Reward > 0)
                {
                    contractReward.ContractLength = ContractLength.TwoDays;
                    contractReward.Amount = rewardData.ContractDay2Reward;
                }
                else if (rewardData.ContractDay3Reward > 0)
                {
                    contractReward.ContractLength = ContractLength.ThreeDays;
                    contractReward.Amount = rewardData.ContractDay3Reward;
                }

                rewardInfo = contractReward.GetRewardInfoAndAward();
            }

            // The dialog receives a one-element array holding the reward granted above.
            ServiceLocator.Instance.GetService<IDialogBoxController>().ShowRewardDialogBox("DAY " + _currentDay + " REWARDS", new RewardInfo[] { rewardInfo });

            _analytics.TrackCampaignRewardClaimed(_currentDay);
        }

        public int GetCurrentDay()
        {
            return _currentDay;
        }

        /// <summary>
        /// Emits once for each ClaimCurrentDayReward call.
        /// </summary>
        public IObservable<Unit> OnClaimedCurrentDayReward()
        {
            return _onRewardClaimedSubject;
        }

        private bool IsRewardClaimedFor(int day)
        {
            return _state.RewardsClaimed[day - 1];
        }

        private void ClaimRewardFor(int day)
        {
            _state.RewardsClaimed[day - 1] = true;
        }
    }
}
