/*
 * Checks and charges in-game currency for purchases; Init must run first. A positive gem cost is
 * always paid in gems; if gems fall short, a message box appears and nothing is charged. Otherwise
 * coins are spent directly, or, if coins fall short, the gems popup service covers the difference.
 * PurchasePreStep makes the same checks but spends nothing and only runs the given action.
 */
using System;

public class PurchaseService : IPurchaseService
{
    private IGemsService _gemsService;
    private ICoinsService _coinsService;
    private IAnalyticsService _analytics;
    private IWindowService _windowService;
    private IGemsPopupService _gemsPopupService;

    public void Init()
    {
        _gemsService = Singleton<ServiceLocator>.Instance.GetService<IGemsService>();
        _coinsService = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
        _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
        _windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
        _gemsPopupService = Singleton<ServiceLocator>.Instance.GetService<IGemsPopupService>();
    }

    public Action ActionUponPurchase { get; set; }

    public void PurchasePreStep(int coinsCost, int gemsCost, Action prePurchaseAction, string fromWindow)
    {
		if (gemsCost > 0)
		{
			// Having exactly gemsCost gems is enough.
			if (gemsCost > _gemsService.Gems.Value)
			{
                Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>()
                    .ShowMessageBox("Not enough gems", "You do not have enough gems");
            }
			else
			{
				prePurchaseAction();
			}
		}
		else if (coinsCost > _coinsService.Coins.Value)
		{
            _gemsPopupService.ShowPopup(coinsCost, fromWindow, prePurchaseAction);
		}
		else
		{
            prePurchaseAction();
        }
    }

	/// <param name="fromWindow">If we are showing a popup to pay with gems, must specify where the request came from. If "-", we will not show the gems popup automatically</param>
	public void Purchase(int coinsCost, int gemsCost, Action actionUponPurchase, string itemType, string itemGUID, string fromWindow = "-")
	{
		// These are set only by TryToPay. The direct gem and coin branches leave them at zero and
		// record no analytics sink.
		int coinsSpent = 0;
		int gemsSpent = 0;

		if (gemsCost > 0)
		{
			if (gemsCost > _gemsService.Gems.Value)
			{
                Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>()
                    .ShowMessageBox("Not enough gems", "You do not have enough gems");
            }
			else
			{
				_gemsService.Spend(gemsCost);
				actionUponPurchase();
			}
		}
		else if (coinsCost > _coinsService.Coins.Value)
		{
			Action pop = () => { if (_gemsPopupService.TryToPay(out coinsSpent, out gemsSpent))
			{
				actionUponPurchase();
			} };
			
			// With "-" the popup is skipped and payment is tried at once. Only in that case can
			// TryToPay's amounts reach the analytics calls below, which run before a popup-driven
			// payment.
			if (fromWindow != "-")
			{
				_gemsPopupService.ShowPopup(coinsCost, fromWindow, pop);
			}
			else
			{
				pop();
			}
		}
		else
		{
			_coinsService.Spend(coinsCost);
			actionUponPurchase();
		}

		if (coinsSpent > 0)
		{
			_analytics.TrackCoinsSink(itemType, itemGUID, coinsSpent);
		}

		if (gemsSpent > 0)
		{
			_analytics.TrackGemsSink(itemType, itemGUID, gemsSpent);
		}
	}
}
