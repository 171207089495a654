using MVC;
using UnityEngine;

namespace MaxCustomersWidget
{
    public class MaxCustomersWidgetInstaller : Installer<MaxCustomersWidgetController>
    {
        [SerializeField] private MaxCustomersWidgetViewPresenter ViewPresenter;
    
        /// <summary>
        /// base.Install is not called here, so _installed stays false.
        /// </summary>
        protected override void Install()
        {
            _controller = new MaxCustomersWidgetController(ViewPresenter);
        }
    }
}
