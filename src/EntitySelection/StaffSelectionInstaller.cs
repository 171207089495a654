/*
 * Builds the staff selection controller around the presenter set in the inspector and registers it
 * with the service locator, so other code can fetch it.
 */
using EntitySelection;
using UnityEngine;

namespace EntitySelection
{
    public class StaffSelectionInstaller : MVC.Installer<StaffSelectionController>
    {
        [SerializeField]
        private StaffViewPresenter StaffViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new StaffSelectionController(StaffViewPresenter);
            ServiceLocator.Instance.RegisterService(_controller);
        }
    }
}
