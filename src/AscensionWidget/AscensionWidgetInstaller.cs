/*
 * Runs the base installer step first, then builds the ascension controller around the view
 * presenter assigned in the inspector.
 */
using UnityEngine;

namespace AscensionWidget
{
    public class AscensionWidgetInstaller : MVC.Installer<AscensionWidgetController>
    {
        [SerializeField] private AscensionWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();

            _controller = new AscensionWidgetController(ViewPresenter);
        }
    }
}
