/*
 * Builds the settings controller from the inspector-assigned view and registers it with the
 * service locator, so other code can look it up.
 */
using MVC;
using UnityEngine;

namespace SettingsWidget
{
    public class SettingsWidgetInstaller : Installer<SettingsWidgetController>
    {
        [SerializeField]
        private SettingsWidgetViewPresenter VolumeViewPresenter;

        protected override void Install()
        {
            base.Install();

            _controller = new SettingsWidgetController(VolumeViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
