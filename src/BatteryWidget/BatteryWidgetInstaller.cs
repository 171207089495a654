/*
 * Runs the base installer step, then creates the battery controller for the view presenter
 * assigned in the inspector.
 */
using UnityEngine;

namespace BatteryWidget
{
    public class BatteryWidgetInstaller : MVC.Installer<BatteryWidgetController>
    {
        [SerializeField] private BatteryWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();

            _controller = new BatteryWidgetController(ViewPresenter);
        }
    }
}
