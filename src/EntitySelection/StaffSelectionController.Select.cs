/*
 * Select is the entry point: it resets the per-selection state, hides the panel when given null,
 * otherwise fills the fixed fields once and subscribes to the model's portrait and time left and
 * to the presenter's button streams. Every subscription, including those made in
 * CreateRegularButtons, goes into _disposables, so the next Select drops them all together. The
 * handlers act on _lastSelectedStaffModel, which always holds the model whose subscriptions are
 * live. Regular-customer buttons are built only for personal trainers.
 */
using System.Collections.Generic;
using UniRx;

namespace EntitySelection
{
    /// <summary>
    /// Fills the staff panel for the selected staff member and wires its contract extension,
    /// training style and trainer assignment controls.
    /// </summary>
    public partial class StaffSelectionController
    {
        public void Select(StaffModel staffModel)
        {
            // Drops the previous staff member's subscriptions before showing a new one.
            _disposables.Clear();
            _lastSelectedStaffModel = staffModel;
            // One flag per ContractLength, indexed by casting the enum to int. The loop below
            // assumes exactly three lengths. All flags start false on each selection.
            _confirmButtonsOpened = new bool[3];

            // With null, the old subscriptions are already cleared above, so the hidden panel
            // reacts to nothing.
            if (staffModel == null)
            {
                _viewPresenter.Show(false);
                return;
            }

            _viewPresenter.Show(true);
            // Each selection starts with the three sub-panels closed, whatever the previous staff
            // member had open.
            OpenCloseContractExtension(false);
            OpenCloseTraingStyle(false);
            OpenCloseAssignment(false);

            _viewPresenter.SetName(staffModel.Contract.Name);
            _viewPresenter.SetStaffPosition(staffModel.Position);
            _viewPresenter.SetStars(staffModel.Contract.StarLevel);
            staffModel.Portrait.Subscribe(_viewPresenter.SetPortrait).AddTo(_disposables);
            staffModel.TimeLeft.Subscribe(timeLeft => _viewPresenter.SetTimeLeft(TimeUtil.TimeToString((float) timeLeft)))
                .AddTo(_disposables);
            UpdateContractExtensionsPrices();

            var isPersonalTrainer = staffModel.Contract.StaffType == StaffType.PersonalTrainer;
            _viewPresenter.ShowPersonalTrainerInfo(isPersonalTrainer);
            if (isPersonalTrainer)
            {
                _viewPresenter.SetTrainingStyle(staffModel.TrainingStyle);
                CreateRegularButtons();
            }

            _viewPresenter.OnContractExtensionOpenButtonClicked()
                .Subscribe(_ => OpenCloseContractExtension(!_contractExtensionTotemIsOpened)).AddTo(_disposables);

            // A length button shows its confirm button (and hides the others); the confirm button
            // extends the contract.
            _viewPresenter.OnContractExtensionButtonClicked().Subscribe(contractLength =>
            {
                // Clicking the open length closes it, and clicking another moves the flag there.
                // E.g. with slot 1 open, clicking 1 gives open false and closes all three;
                // clicking 2 gives open true and only slot 2 becomes true.
                var open = !_confirmButtonsOpened[(int) contractLength];
                for (int i = 0; i < 3; i++)
                {
                    _confirmButtonsOpened[i] = open && i == (int) contractLength;
                    _viewPresenter.OpenCloseContractConfirmButton((ContractLength) i, _confirmButtonsOpened[i]);
                }
            }).AddTo(_disposables);

            _viewPresenter.OnContractExtended().Subscribe(contractLength =>
            {
                // After extending, the panel closes and the prices are refreshed so they match the
                // extended contract.
                _lastSelectedStaffModel.ExtendContract(contractLength);
                OpenCloseContractExtension(false);
                UpdateContractExtensionsPrices();
            }).AddTo(_disposables);

            _viewPresenter.OnTrainingStyleOpenButtonClicked()
                .Subscribe(_ => OpenCloseTraingStyle(!_personalStyleTotemIsOpened)).AddTo(_disposables);
            _viewPresenter.OnTrainingStyleSelected().Subscribe(style =>
            {
                // The style is written to the model first, then shown, so the panel mirrors the
                // stored value.
                _lastSelectedStaffModel.TrainingStyle = style;
                _viewPresenter.SetTrainingStyle(style);
            }).AddTo(_disposables);

            _viewPresenter.OnAssignmentOpenButtonClicked()
                .Subscribe(_ => OpenCloseAssignment(!_assignmentTotemIsOpened)).AddTo(_disposables);
        }

        private void CreateRegularButtons()
        {
            // Removes the buttons of an earlier selection so repeated Select calls do not stack
            // them.
            _viewPresenter.ClearRegularButtonViewPresenters();

            var assignee = _lastSelectedStaffModel.PersnalTrainerAssignee;
            // Shared by every button's handler. It is complete before any click can happen, so a
            // click can deselect all the other buttons.
            var buttons = new List<KeyValuePair<string, IRegularButtonViewPresenter>>();

            foreach (var regular in _lastSelectedStaffModel.RegularCustomers)
            {
                var name = regular.Name;
                var button = _viewPresenter.InstantiateRegularButtonViewPresenter();
                buttons.Add(new KeyValuePair<string, IRegularButtonViewPresenter>(name, button));

                button.SetName(name);
                // Selection is matched by name, so two regulars with the same name would both show
                // as selected.
                button.SetSelected(name == assignee);
                regular.Portrait.Subscribe(button.SetPortrait).AddTo(_disposables);

                button.OnSelected().Subscribe(_ =>
                {
                    // The assignee is stored as the regular's name, not as the model.
                    _lastSelectedStaffModel.PersnalTrainerAssignee = name;
                    foreach (var pair in buttons)
                    {
                        pair.Value.SetSelected(pair.Key == name);
                    }
                }).AddTo(_disposables);
            }
        }
    }
}
