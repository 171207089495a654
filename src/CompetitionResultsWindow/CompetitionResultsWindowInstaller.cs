/*
 * During Install, creates the results window controller around the Inspector-assigned view and
 * registers it with the service locator. Other code then looks it up there.
 */
using UnityEngine;
using MVC;

namespace CompetitionResultsWindow
{		
	public class CompetitionResultsWindowInstaller : Installer<CompetitionResultsWindowController>
	{
		[SerializeField]
		private CompetitionResultsWindowViewPresenter CompetitionResultsWindowViewPresenter;

		protected override void Install()
		{
			base.Install();

			_controller = new CompetitionResultsWindowController(CompetitionResultsWindowViewPresenter);
			Singleton<ServiceLocator>.Instance.RegisterService(_controller);
		}
	}
}
