/*
 * Creates the progress dialog controller and registers it with the service locator when
 * installing, and unregisters it on destroy; lookups of IProgressDialogService work only after
 * Install has run.
 */
using MVC;
using UnityEngine;

public class ProgressDialogInstaller : Installer<ProgressDialogController>
{
    [SerializeField] private ProgressDialogViewPresenter ViewPresenter;

    protected override void Install()
    {
        _controller = new ProgressDialogController(ViewPresenter);

        base.Install();

        Singleton<ServiceLocator>.Instance.RegisterService(_controller);
    }

    private void OnDestroy()
    {
        Singleton<ServiceLocator>.Instance.UnregisterService(_controller);
    }
}
