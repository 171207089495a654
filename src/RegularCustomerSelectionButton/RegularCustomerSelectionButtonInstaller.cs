/*
 * Runs the base install, then builds the model and the controller with the serialized view
 * presenter and registers the controller with the service locator. The model's constructor
 * resolves the visit director and entity selection services, so both must already be registered.
 */
using MVC;
using UnityEngine;

namespace RegularCustomerSelectionButton
{
    public class RegularCustomerSelectionButtonInstaller : Installer<RegularCustomerSelectionButtonController>
    {
        [SerializeField] private RegularCustomerSelectionButtonViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();
            IModel model = new RegularCustomerSelectionButtonModel();
            _controller = new RegularCustomerSelectionButtonController(ViewPresenter, model);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
