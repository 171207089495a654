/*
 * View contract for one campaign day: the day number, a coin, gem or contract reward, and setters
 * for the missed, claimed and future states. It also has a current-day flag and a click stream.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace TasksWidget
{
    public interface ICampaignRewardViewPresenter : MVC.IBaseViewPresenter
    {
        void SetDay(int day);
        void SetCoinReward(int coins);
        void SetGemReward(int gems);
        void SetContractReward(ContractLength contractLength, int amount);
        void SetIsCurrentDay(bool isCurrent);
        void SetMissed();
        void SetClaimed();
        void SetFuture();
        IObservable<Unit> OnButtonClicked();
    }
}
