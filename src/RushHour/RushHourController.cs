/*
 * Drives the rush hour widget. At construction it reads the cloud feature flags, and if rush hour
 * is off it hides the widget and stops, leaving the service and settings unset. Otherwise it loads
 * the service and settings, then subscribes to the button clicks and three service streams, each
 * bound to the view's lifetime through AddTo. A click spends a charge if one is left. With no
 * charges and no rush running, it instead offers a gem purchase through a confirmation popup, and
 * that purchase adds a charge and activates at once.
 */
using System;
using Cloud;
using UniRx;

namespace RushHour
{
    public class RushHourController
    {
        private readonly IRushHourViewPresenter _viewPresenter;
        private readonly IRushHourService _rushHourService;
        private readonly RushHourSettings _settings;

        public RushHourController(IRushHourViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            var cloudPlayerLoadSaveService =
                Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();

            var getFeaturesRequest = cloudPlayerLoadSaveService.GetRequest<GetFeaturesRequest>();
            if (!getFeaturesRequest.IsRushHourEnabled)
            {
                viewPresenter.SetVisible(false);
                // Returning here leaves no subscriptions, so none of the handlers below can run
                // against the unset service and settings.
                return;
            }

            _rushHourService =
                Singleton<ServiceLocator>.Instance.GetService<IRushHourService>();

            _settings = Singleton<ServiceLocator>.Instance
                .GetService<ISettingsService>().Load<RushHourSettings>();

            RushHourViewPresenter_OnRushButtonClicked();

            RushHourService_RushTimeLeft();

            RushHourService_TimeUntilChargeGeneration();

            RushHourService_Charges();
        }

        private void RushHourViewPresenter_OnRushButtonClicked()
        {
            _viewPresenter.OnRushButtonClicked().Subscribe(_ =>
            {
                // A click with charges left activates even while a rush is already running. The
                // paid path is offered only when charges are zero and no rush is active.
                if (_rushHourService.Charges.Value > 0)
                {
                    _rushHourService.ActivateRushHour();
                }
                else if (!_rushHourService.IsRushHour.Value)
                {
                    int gemPrice = _settings.ChargeGemCost;
                    var confirmationDialogBoxController = Singleton<ServiceLocator>.Instance
                        .GetService<IConfirmationDialogBoxController>();

                    // The purchase is started only from the popup's confirm callback, and
                    // PurchaseCharge is handed to the purchase service as a callback.
                    confirmationDialogBoxController.ShowPopup("Purchase Rush Hour Charge",
                        $"Do you want to buy and use one charge for {CurrencyFormatter.CurrencyToString(gemPrice)} gems?",
                        () =>
                            Singleton<ServiceLocator>.Instance
                                .GetService<IPurchaseService>().Purchase(0, gemPrice,
                                    PurchaseCharge, "other", "rushCharge", "rushWidget"));
                }
            }).AddTo(_viewPresenter);
        }

        private void RushHourService_RushTimeLeft()
        {
            _rushHourService.RushTimeLeft.Subscribe(t => { UpdateRushHourTimeLeft(t); }).AddTo(_viewPresenter);
        }

        private void RushHourService_TimeUntilChargeGeneration()
        {
            _rushHourService.TimeUntilChargeGeneration.Subscribe(t =>
            {
                UpdateChargeGenerationTime(t);
                // The description is also refreshed on each generation tick, because it depends on
                // rush state and charge count rather than on the tick value.
                UpdateTimerDescription();
            }).AddTo(_viewPresenter);
        }

        private void RushHourService_Charges()
        {
            _rushHourService.Charges.Subscribe(c => { _viewPresenter.SetNumberOfCharges(c.ToString()); })
                .AddTo(_viewPresenter);
        }

        private void PurchaseCharge()
        {
            // The count is raised before activation, so activation sees at least one charge.
            _rushHourService.Charges.Value++;
            _rushHourService.ActivateRushHour();
        }

        private void UpdateRushHourTimeLeft(float timeLeft)
        {
            // The fill is time left as a fraction of one charge's duration; 15 seconds left of 60
            // gives 0.25.
            _viewPresenter.SetBackgroundFill(timeLeft / _settings.ChargeDuration);
        }

        private void UpdateChargeGenerationTime(float timeLeft)
        {
            var timeString = String.Empty;

            // FULL appears only when charges equal the maximum exactly. A count above the maximum,
            // as after a purchase at full charges, shows the timer instead.
            if (_rushHourService.Charges.Value == _settings.MaxCharges)
            {
                timeString = "FULL";
            }
            else
            {
                timeString = TimeUtil.TimeToString(timeLeft);
            }

            _viewPresenter.SetGenerationTimerText(timeString);
        }

        private void UpdateTimerDescription()
        {
            var descriptionText = String.Empty;

            // Rush state takes priority. When there is no rush and charges are full, the
            // description is left empty.
            if (_rushHourService.IsRushHour.Value)
            {
                descriptionText = "RUSH HOUR";
            }
            else if (_rushHourService.Charges.Value != _settings.MaxCharges)
            {
                descriptionText = "RECHARGE IN";
            }

            _viewPresenter.SetTimerDescriptionText(descriptionText);
        }
    }
}
