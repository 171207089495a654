/*
 * Builds the rush hour controller from the inspector-assigned view once the base install step has
 * run.
 */
using MVC;
using UnityEngine;

namespace RushHour
{
    public class RushHourInstaller : Installer<RushHourController>
    {
        [SerializeField]
        private RushHourViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();

            _controller = new RushHourController(ViewPresenter);
        }
    }
}
