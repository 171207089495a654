using UniRx;

namespace HeadhunterWidget
{
    public partial class StaffItemController
    {
        /// <summary>
        /// Shows the remaining time of the hired contract of this card's staff type on the card.
        /// </summary>
        private void SubscribeToTimeLeft()
        {
            var contract = _staff.GetContractFor(_staffHireOptions.Type);
            if (contract == null)
            {
                return;
            }

            contract.TimeLeft
                .Subscribe(timeLeft => _viewPresenter.SetRemainingTime((float)timeLeft))
                .AddTo(_disposables);
        }
    }
}
