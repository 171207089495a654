/*
 * Window contract for the tournament screen, with a regulars list and a competitions list. Each
 * list can be disabled in bulk and its views fetched by index, and the competitions list can
 * scroll to an index. The selected regular's portrait, attempts text and button text are set here.
 * So are the join or play button and the buy-attempts button with its price, which is flagged for
 * hard currency.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace TournamentWindow
{
    public interface ITournamentWindowViewPresenter : MVC.IBaseWindowViewPresenter
    {
        void OpenClose(bool open);

        void DisableAllRegularCustomerViews();
        IRegularCustomerViewPresenter GetRegularCustomerViewAt(int index);

        void DisableAllCompetitionsViews();
        ICompetitionViewPresenter GetCompetitionViewAt(int index);
        void CompetitionsScrollToIndex(int index);

        void SetSelectedRegularPortrait(Sprite portrait);
        void SetSelectedRegularPlayAttempts(string text);
        void SetJoinPlayButtonInteractable(bool interactable);
        void SetSelectedRegularButtonText(string text);
        IObservable<Unit> OnJoinPlayButtonClicked();

        IObservable<Unit> OnBuyAttemptsButtonClicked();
        void SetBuyAttemptsButtonActive(bool active);
        void SetAttemptPrice(string price, bool isHardCurrency);
    }
}
