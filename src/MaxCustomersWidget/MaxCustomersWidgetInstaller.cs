using MVC;
using UnityEngine;

namespace MaxCustomersWidget
{
    public class MaxCustomersWidgetInstaller : Installer<MaxCustomersWidgetController>
    {
        [SerializeField] private MaxCustomersWidgetViewPresenter ViewPresenter;
    
        /// <summary>
        /// base.Install is called here so that _installed becomes true.
        /// </summary>
        protected override void Install()
        {
            _controller = new MaxCustomersWidgetController(ViewPresenter);
            base.Install();
        }
    }
}
