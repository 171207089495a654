/*
 * Drives the cleanliness widget only when the cloud features request enables dirt days; otherwise
 * it hides the widget and subscribes to nothing. It passes cleanliness, the supply count and the
 * recharge timer from the RenneTro service to the view. The clean button checks three cases in
 * order. With no janitor contract, it shows a message. With a supply on hand, it cleans at once.
 * Otherwise a confirmation offers to buy one supply for gems, and the purchase callback adds that
 * supply and cleans.
 */
using MVC;
using UniRx;

namespace RenneTro {
  public class RenneTroWidgetController {

    /// <summary>
    /// Kept as a field because PurchaseCleaningSupplies runs later, as the purchase callback, and
    /// needs it.
    /// </summary>
    IRenneTroService _dirtService;

    public RenneTroWidgetController (IRenneTroWidgetViewPresenter viewPresenter) {
      var features = Singleton<ServiceLocator>.Instance.GetService<Cloud.CloudLoadSaveService>().GetRequest<GetFeaturesRequest>();
      if (!features.IsDirtDayEnabled) {
        viewPresenter.SetVisible (false);
        return;
      }
      _dirtService = Singleton<ServiceLocator>.Instance.GetService<IRenneTroService>();
      var staffService = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
      var settings = Singleton<ServiceLocator> .Instance.GetService<ISettingsService> () .Load<RenneTroSettings> ();
      
      _dirtService.GymCleanliness
        .Subscribe (cleanliness => {
          viewPresenter.SetCleanliness (cleanliness);
        })
        .AddTo (viewPresenter);

      _dirtService.CleaningSupplies
        .Subscribe (cleaningSupplies => {
          viewPresenter.SetCleaningSupplies (cleaningSupplies);
        })
        .AddTo (viewPresenter);
      
      _dirtService.CleaningSuppliesRechargeTimer
        .Subscribe (cleanerTimeRecharge => {
          // A time of zero or less means nothing is recharging: the description is hidden and the
          // time text is cleared.
          var isTimerZero = cleanerTimeRecharge <= 0;
          viewPresenter.ShowTimerDescription (!isTimerZero);
          if (isTimerZero) {
            viewPresenter.SetCleaningSuppliesTime (string.Empty);
          } else {
            var timeString = TimeUtil.TimeToString (cleanerTimeRecharge, false);
            viewPresenter.SetCleaningSuppliesTime (timeString);
          }
        })
        .AddTo (viewPresenter);

      viewPresenter.OnCleanGymButtonClicked ()
        .Subscribe (_ => {
          var contract = staffService.GetContractFor (StaffType.Janitor);
          if (contract == null) {
            Singleton<ServiceLocator> .Instance .GetService<DialogBox.DialogBoxController>()
              .ShowMessageBox ("No janitor".ToUpper(), "You need to hire Janitor to clean gym!");
          } else if (_dirtService.CleaningSupplies .Value > 0) {
            _dirtService.CleanGym ();
          } else {
            // The gem price comes from the loaded settings and is shown formatted in the dialog
            // text.
            int gemPrice = settings.CleaningSuppliesGemCost;
            IConfirmationDialogBoxController dialog = Singleton<ServiceLocator> .Instance .GetService<IConfirmationDialogBoxController>();
            dialog.ShowPopup ("Purchase Cleaning Supplies", string.Format("Do you want to buy and use one cleaning supply for {0} gems?", CurrencyFormatter.CurrencyToString (gemPrice, 1)), () => {
              // Passes zero, the gem price and tracking labels, with PurchaseCleaningSupplies as
              // the callback.
              Singleton<ServiceLocator>.Instance .GetService<IPurchaseService> () .Purchase (0, gemPrice, PurchaseCleaningSupplies,
                                                                                             itemType: "other", itemGUID: "cleaningSupply", fromWindow: "dirtWidget");
            });
          }
        })
        .AddTo (viewPresenter);
    }
    
    /// <summary>
    /// Adds one supply before calling CleanGym, so the clean runs with at least one supply on hand,
    /// as in the direct path.
    /// </summary>
    void PurchaseCleaningSupplies () {
      _dirtService.CleaningSupplies.Value++;
      _dirtService.CleanGym ();
    }

  }
}
