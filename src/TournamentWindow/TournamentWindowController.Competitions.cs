/*
 * UpdateCompetitions rebuilds both row lists from the current models. It drops the previous row
 * subscriptions, disables all rows, fills one view per model by index and binds its reactive
 * values. It then restores the selections and draws the side panel through SelectRegular.
 * SelectRegular highlights the chosen row and keeps the panel's portrait, attempts and JOIN/PLAY
 * button in step with that model. Both methods share the selection properties and the three
 * disposable groups. These groups must be cleared before rebinding, because views are reused by
 * index.
 */
namespace TournamentWindow
{
    using System;
    using UniRx;

    /// <summary>
    /// Fills the competition and regular rows and the panel of the selected regular.
    /// </summary>
    public partial class TournamentWindowController
    {
        private void UpdateCompetitions()
        {
            // Fetched again on every call, replacing the previous array.
            _competitionModels = _modelRepo.GetCompetitionModels();

            // Views are reused by index, so a subscription left over from the previous model would
            // keep writing into the same row.
            _competitionsDisposables.Clear();
            // Every row starts disabled, and the loop only fills views for indexes below the new
            // count.
            _viewPresenter.DisableAllCompetitionsViews();
            for (int i = 0; i < _competitionModels.Length; i++)
            {
                var model = _competitionModels[i];
                var view = _viewPresenter.GetCompetitionViewAt(i);
                view.SetStat(model.Stat);
                view.SetType(model.Type.ToString());
                // A result is shown only while a regular competes; otherwise the column shows "-".
                view.SetLastColumn(model.HasRegularCompeting ? model.Result.ToString() : "-");
                view.SetIsRegularCustomerCompeting(model.HasRegularCompeting);
                view.SetSelected(false);
                // TimeToString rounds up, so 59.2 seconds shows "1m 00s" and a negative time shows
                // "0s".
                model.RemainingTime.Subscribe(time => view.SetRemainingTime(TimeUtil.TimeToString((float) time)))
                    .AddTo(_competitionsDisposables);
                // The model is declared inside the loop, so each row's handler selects its own
                // competition.
                view.OnSelected().Subscribe(_ => _selectedCompetition.Value = model).AddTo(_competitionsDisposables);
            }

            _regularCustomersDisposables.Clear();
            _viewPresenter.DisableAllRegularCustomerViews();
            // Regular models are not fetched again here; the existing array is redrawn.
            for (int i = 0; i < _regularCustomerModels.Length; i++)
            {
                var model = _regularCustomerModels[i];
                var view = _viewPresenter.GetRegularCustomerViewAt(i);
                view.SetName(model.Name);
                view.SetSelected(false);
                // The injured mark is always cleared when rows are rebuilt.
                view.SetInjured(false);
                model.Strength.Subscribe(value => view.SetStrength(value.ToString())).AddTo(_regularCustomersDisposables);
                model.Speed.Subscribe(value => view.SetSpeed(value.ToString())).AddTo(_regularCustomersDisposables);
                model.Beauty.Subscribe(value => view.SetBeauty(value.ToString())).AddTo(_regularCustomersDisposables);
                model.Portrait.Subscribe(view.SetPortrait).AddTo(_regularCustomersDisposables);
                // A regular already entered in a competition is greyed out, and the row follows
                // later changes.
                model.IsInCompetition.Subscribe(view.SetGrayedout).AddTo(_regularCustomersDisposables);
                view.OnClicked().Subscribe(_ => _selectedRegular.Value = model).AddTo(_regularCustomersDisposables);
            }

            // The models are new objects, so the selections are set again from the kept index and
            // the regular's name.
            var selectedRegular = _selectedRegular.Value;
            // Array.Find returns null when no model with that name remains, which clears the
            // regular selection.
            _selectedRegular.Value = selectedRegular == null ? null : Array.Find(_regularCustomerModels, m => m.Name == selectedRegular.Name);
            // If the list shrank past the kept index, for example index 3 with two models, no
            // competition stays selected.
            _selectedCompetition.Value = _selectedCompetitionIndex >= 0 && _selectedCompetitionIndex < _competitionModels.Length
                ? _competitionModels[_selectedCompetitionIndex]
                : null;
            // Redraws the panel from the restored selection.
            SelectRegular(_selectedRegular.Value);
        }

        private void SelectRegular(IRegularCustomerModel model)
        {
            // Drops the previous model's bindings, so only one model drives the panel at a time.
            _selectedRegularDisposables.Clear();
            for (int i = 0; i < _regularCustomerModels.Length; i++)
            {
                // Compared by reference. A null model leaves every row unselected.
                _viewPresenter.GetRegularCustomerViewAt(i).SetSelected(_regularCustomerModels[i] == model);
            }

            // A closed window is drawn again when it opens (Open reruns UpdateCompetitions).
            if (model == null || !IsOpen.Value)
            {
                // Nothing selected, or the window is closed: the panel is blanked and both buttons
                // are turned off.
                _viewPresenter.SetSelectedRegularPortrait(null);
                _viewPresenter.SetSelectedRegularPlayAttempts(string.Empty);
                _viewPresenter.SetJoinPlayButtonInteractable(false);
                _viewPresenter.SetBuyAttemptsButtonActive(false);
                return;
            }

            model.Portrait.Subscribe(_viewPresenter.SetSelectedRegularPortrait).AddTo(_selectedRegularDisposables);
            // UniRx reactive properties emit their current value on subscribe, so the panel is
            // drawn at once. It is then redrawn whenever any of the three values changes.
            Observable.Merge(model.IsInCompetition.Select(_ => Unit.Default), model.PlayAttempts.Select(_ => Unit.Default), model.PurchasedAttempts.Select(_ => Unit.Default))
                .Subscribe(_ =>
            {
                _viewPresenter.SetSelectedRegularPlayAttempts(model.PlayAttempts.Value.ToString());
                if (model.IsInCompetition.Value)
                {
                    _viewPresenter.SetSelectedRegularButtonText("PLAY");
                    // PLAY is usable only while attempts remain; zero attempts disables it.
                    _viewPresenter.SetJoinPlayButtonInteractable(model.PlayAttempts.Value > 0);
                    UpdatePurchasedAttemptButton(model.PurchasedAttempts.Value);
                }
                else
                {
                    // The JOIN state follows the selected competition (see the constructor).
                    _viewPresenter.SetSelectedRegularButtonText("JOIN");
                    // JOIN needs a selected competition that no regular has entered yet.
                    _viewPresenter.SetJoinPlayButtonInteractable(_selectedCompetition.Value != null && !_selectedCompetition.Value.HasRegularCompeting);
                    // Buying attempts is offered only in the PLAY state.
                    _viewPresenter.SetBuyAttemptsButtonActive(false);
                }
            }).AddTo(_selectedRegularDisposables);
        }
    }
}
