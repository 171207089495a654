/*
 * Creates the dialog box controller from the inspector-assigned view and registers it in the
 * service locator so other code can look it up. It is unregistered when this component is
 * destroyed.
 */
namespace DialogBox
{
    using UnityEngine;
    using MVC;

    public class DialogBoxInstaller : Installer<DialogBoxController>
    {
        [SerializeField]
        private DialogBoxViewPresenter DialogBoxViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new DialogBoxController(DialogBoxViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }

        private void OnDestroy()
        {
            Singleton<ServiceLocator>.Instance.UnregisterService(_controller);
        }
    }
}
