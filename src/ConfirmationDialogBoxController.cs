/*
 * Shows a two-button popup and runs the supplied action only when the user accepts. Either button
 * hides the popup. Each ShowPopup replaces any action left over from a previous popup.
 */
using UniRx;
using System;

public class ConfirmationDialogBoxController : IConfirmationDialogBoxController
{
	private IConfirmationDialogBoxViewPresenter _viewPresenter;
	private Action _actionOnAccept;

	public ConfirmationDialogBoxController(IConfirmationDialogBoxViewPresenter viewPresenter)
	{
		_viewPresenter = viewPresenter;
		_viewPresenter.OnAcceptClicked().Subscribe(_ => PopupAcceptClicked()).AddTo(_viewPresenter);
		_viewPresenter.OnDeclineClicked().Subscribe(_ => PopupDeclineClicked()).AddTo(_viewPresenter);
	}

	public void ShowPopup(string title, string content, Action purchaseAction)
	{
		_viewPresenter.SetText(title, content);
		_viewPresenter.Show(true);
		// Clearing to null before += leaves only the latest action attached, so an earlier popup's
		// action cannot run on this accept.
		_actionOnAccept = null;
		_actionOnAccept += purchaseAction;
	}

	private void PopupAcceptClicked()
	{
		_viewPresenter.Show(false);
		_actionOnAccept.Invoke();
	}

	private void PopupDeclineClicked()
	{
		_viewPresenter.Show(false);
	}
}
