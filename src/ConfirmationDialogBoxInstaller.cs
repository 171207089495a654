/*
 * Builds the confirmation dialog controller on Install and registers it with the service locator.
 * On destroy it unregisters that same instance, so the locator no longer hands it out once the
 * view is gone.
 */
using UnityEngine;
using MVC;

public class ConfirmationDialogBoxInstaller : Installer<ConfirmationDialogBoxController>
{
	[SerializeField]
	private ConfirmationDialogBoxViewPresenter ConfirmationDialogBoxViewPresenter;

	protected override void Install()
	{
		base.Install();

		_controller = new ConfirmationDialogBoxController(ConfirmationDialogBoxViewPresenter);
		Singleton<ServiceLocator>.Instance.RegisterService(_controller);
	}

	private void OnDestroy()
	{
		Singleton<ServiceLocator>.Instance.UnregisterService(_controller);
	}
}
