/*
 * Builds the headhunter controller from the scene's two view presenters after base setup, then
 * registers it with the service locator for other code to find.
 */
using MVC;
using UnityEngine;

namespace HeadhunterWidget
{
    public class HeadhunterInstaller : Installer<HeadhunterController>
    {
        [SerializeField] private HeadhunterViewPresenter HeadhunterViewPresenter;
        [SerializeField] private FreeContractViewPresenter FreeContractViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new HeadhunterController(HeadhunterViewPresenter, FreeContractViewPresenter);
            ServiceLocator.Instance.RegisterService(_controller);
        }
    }
}
