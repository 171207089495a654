/*
 * Builds the crowns widget controller in Install, after the base install step, and passes it the
 * view presenter assigned in the inspector.
 */
namespace CrownsWidget
{
    using UnityEngine;
    using MVC;

    public class CrownsWidgetInstaller : Installer<CrownsWidgetController>
    {
        [SerializeField]
        private CrownsWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new CrownsWidgetController(ViewPresenter);
        }
    }
}
