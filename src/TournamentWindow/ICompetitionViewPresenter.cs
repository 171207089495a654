/*
 * View contract for one competition row: the stat, type, remaining time and last-column texts,
 * whether a regular is competing, and the selection state with its click stream.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace TournamentWindow
{
    public interface ICompetitionViewPresenter : MVC.IBaseViewPresenter
    {
        void SetStat(StatName statName);
        void SetType(string text);
        void SetRemainingTime(string text);
        void SetLastColumn(string text);
        void SetIsRegularCustomerCompeting(bool isCompeting);

        IObservable<Unit> OnSelected();
        void SetSelected(bool selected);
    }
}
