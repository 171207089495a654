/*
 * View for the confirmation popup. Show toggles the root object and SetText fills the title and
 * body. The accept and decline clicks are exposed as observables, and the controller reacts to
 * them by hiding the popup.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Tutorial;

public class ConfirmationDialogBoxViewPresenter : BaseViewPresenter, IConfirmationDialogBoxViewPresenter
{	
	[SerializeField]
	private GameObject Base;
	[SerializeField]
	private Text Title;
	[SerializeField]
	private Text Content;
	[SerializeField]
	private Button AcceptButton;
	[SerializeField]
	private Button DeclineButton;

	public void Show(bool shouldShow)
	{
		Base.SetActive(shouldShow);
	}

	public void SetText(string title, string content)
	{
		Title.text = title;
		Content.text = content;
	}

	public IObservable<Unit> OnAcceptClicked()
	{
		return AcceptButton.OnClickAsObservable();
	}

	public IObservable<Unit> OnDeclineClicked()
	{
		return DeclineButton.OnClickAsObservable();
	}
}
