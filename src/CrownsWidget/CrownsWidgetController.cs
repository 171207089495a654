/*
 * Subscribes to the crowns service and rewrites the widget's text on every emitted value,
 * formatted with CurrencyFormatter and the argument 1. The subscription is disposed together with
 * the view.
 */
using UniRx;

namespace CrownsWidget
{
	public class CrownsWidgetController
	{
		public CrownsWidgetController(ICrownsWidgetViewPresenter viewPresenter)
		{
			ICrownsService crownsService = Singleton<ServiceLocator>.Instance.GetService<ICrownsService>();
			crownsService.Crowns.Subscribe(crowns => 
			{
				viewPresenter.SetCrowns(CurrencyFormatter.CurrencyToString(crowns, 1));
			}).AddTo(viewPresenter);
		}
	}
}
