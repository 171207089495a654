/*
 * Drives the staff selection totem by tracking which of three slide-out panels is open (contract
 * extension, training style and trainer assignment) and by pushing prices and button colours to
 * the view presenter for the last selected staff model. The panels are mutually exclusive, because
 * opening one closes the other two. None of them can be opened for a dismissed staff member. Each
 * open/close helper first updates its flag and then asks the presenter to slide the matching
 * panel.
 */
using DialogBox;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using EntitySelection;

namespace EntitySelection 
{
    public partial class StaffSelectionController : IStaffSelectionController
    {
        private readonly IStaffViewPresenter _viewPresenter;
        private readonly CompositeDisposable _disposables;
        private readonly ICoinsService _coins;
        private readonly StaffSettings _staffSettings;

        private StaffModel _lastSelectedStaffModel;

        private bool _contractExtensionTotemIsOpened;
        private bool[] _confirmButtonsOpened;

        private bool _personalStyleTotemIsOpened;
        private bool _assignmentTotemIsOpened;

        public StaffSelectionController(IStaffViewPresenter viewPresenter)
        {
            _coins = ServiceLocator.Instance.GetService<ICoinsService>();
            _staffSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<StaffSettings>();
            _viewPresenter = viewPresenter;
            viewPresenter.ShowTotem();

            _disposables = new CompositeDisposable();

            // Select is called last, once the services, the presenter and the disposable container
            // are in place.
            Select(null);
        }

        private void OpenCloseContractExtension(bool open)
        {
            // Only opening is refused for a dismissed member, and closing always goes through.
            // Opening reads the selected model here, so a model must already be selected.
            if (open && _lastSelectedStaffModel.IsDismissed())
            {
                return;
            }

            _contractExtensionTotemIsOpened = open;
            _viewPresenter.OpenCloseContractExtensionPanel(_contractExtensionTotemIsOpened);

            if (open)
            {
                //One day
                bool contractCantBeChanged = _lastSelectedStaffModel.Contract.TimeLeft.Value < 86400;
                // Example: with 3600 left, contractCantBeChanged is true and the extension buttons
                // get the inactive colour.
                _viewPresenter.SetExtensionButtonsToActiveColor(!contractCantBeChanged);
                // The other panels are closed with false, which skips their own closing branch, so
                // these calls never recurse back into this method.
                OpenCloseTraingStyle(false);
                OpenCloseAssignment(false);
            }
            else
            {
                //Hide confirmation buttons for all contract lengths
                for(int i=0; i<3; i++)
                {
                    ContractLength contractLength = (ContractLength) i;
                    _confirmButtonsOpened[i] = false;
                    _viewPresenter.OpenCloseContractConfirmButton(contractLength, false);
                }
            }
        }

        private void OpenCloseTraingStyle(bool open)
        {
            if (open && _lastSelectedStaffModel.IsDismissed())
            {
                return;
            }

            _personalStyleTotemIsOpened = open;
            _viewPresenter.OpenCloseTrainingStyle(_personalStyleTotemIsOpened);

            if (open)
            {
                OpenCloseContractExtension(false);
                OpenCloseAssignment(false);
            }
        }

        private void OpenCloseAssignment(bool open)
        {
            if (open && _lastSelectedStaffModel.IsDismissed())
            {
                return;
            }

            _assignmentTotemIsOpened = open;
            _viewPresenter.OpenCloseAssignment(open);

            if (open)
            {
                OpenCloseContractExtension(false);
                OpenCloseTraingStyle(false);
            }
        }

        private void UpdateContractExtensionsPrices()
        {
            for (int i = 0; i < 3; i++)
            {
                ContractLength contractLength = (ContractLength)i;

                int costs = _lastSelectedStaffModel.GetPriceForExtension(contractLength);
                string price = CurrencyFormatter.CurrencyToString(costs, 1);
                // The price is flagged red when it exceeds the current coin balance: a cost of 500
                // with 400 coins is red, while 400 with 400 coins is not.
                _viewPresenter.SetExtensionPrice(contractLength, price, costs > _coins.Coins.Value);
            }
        }
    }
}
