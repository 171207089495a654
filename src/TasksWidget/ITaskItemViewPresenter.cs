/*
 * View contract for one task row: the description, progress as a float and as text, the rewards,
 * the claim button's state and clicks, and a done state.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace TasksWidget
{
    public interface ITaskItemViewPresenter : MVC.IBaseViewPresenter
    {
        void SetDescription(string text);
        void SetProgress(float value);
        void SetProgressText(string progressText);
        void SetRewards(Quests.RewardInfo[] rewards);
        void SetClaimButtonEnabled(bool interactable);
        void SetToDone();
        IObservable<Unit> OnClaimButtonClicked();
    }
}
