/*
 * Builds the focus widget controller around the presenter set in the inspector, without
 * registering it with the service locator.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Tutorial
{
    public class FocusWidgetInstaller : MVC.Installer<FocusWidgetController>
    {
        [SerializeField]
        private FocusWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new FocusWidgetController(ViewPresenter);
        }
    }
}
