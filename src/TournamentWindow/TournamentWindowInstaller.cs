/*
 * Builds the tournament window controller from the serialized view presenter and a new
 * ModelRepository, then registers it with the service locator.
 */
using MVC;
using UnityEngine;
namespace TournamentWindow
{
    class TournamentWindowInstaller : Installer<TournamentWindowController>
    {
        [SerializeField] private TournamentWindowViewPresenter TournamentWindowViewPresenter;
        
        protected override void Install()
        {
            base.Install();
            _controller = new TournamentWindowController(TournamentWindowViewPresenter, new ModelRepository());
            
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
	    }
    }
}
