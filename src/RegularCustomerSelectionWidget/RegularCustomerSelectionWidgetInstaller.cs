/*
 * Scene component that builds the selection widget controller from four serialized presenters and
 * registers it with the service locator so other code can look it up.
 */
using MVC;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    internal class RegularCustomerSelectionWidgetInstaller : Installer<RegularCustomerSelectionWidgetController>
    {
        [SerializeField] private RegularCustomerSelectionWidgetViewPresenter RegularCustomerSelectionWidgetViewPresenter;
        [SerializeField] private InfoPanelViewPresenter InfoPanelViewPresenter;
        /// <summary>
        /// Serialized under a stats-panel name but passed as the controller's base-info presenter.
        /// </summary>
        [SerializeField] private BaseInfoViewPresenter StatsPanelViewPresenter;
        [SerializeField] private QueueViewPresenter QueueViewPresenter;

        protected override void Install()
        {
            // The base install runs before the controller is created here, unlike in the shop
            // installer.
            base.Install();

            _controller = new RegularCustomerSelectionWidgetController(RegularCustomerSelectionWidgetViewPresenter, InfoPanelViewPresenter, StatsPanelViewPresenter, QueueViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
