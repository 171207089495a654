/*
 * Wraps four UI buttons (confirm, cancel, delete and rotate right) and turns each click into a
 * matching C# event. Properties let callers toggle the confirm button's interactivity and show or
 * hide the other three buttons. Listeners are attached in Awake, so all four serialized buttons
 * must be assigned by then.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmWidget : MonoBehaviour
{

	public event Action Confirmed;
	public event Action Canceled;
	public event Action Deleted;
	public event Action RotateRight;

	public Button ConfirmButton;

	[SerializeField]
	Button CancelButton;

	[SerializeField]
	Button DeleteButton;

	[SerializeField]
	Button RotateRightButton;

	public bool IsConfirmButtonEnabled
	{
		// A non-interactable button ignores clicks, so Confirmed is not raised from the UI, though
		// ConfirmButtonClicked can still be called from code.
		get { return ConfirmButton.interactable; }
		set { ConfirmButton.interactable = value; }
	}

	public bool IsRotationButtonVisible
	{
		get { return RotateRightButton.gameObject.activeSelf; }
		set { RotateRightButton.gameObject.SetActive(value); }
	}

	public bool IsCancelButtonVisible
	{
		get { return CancelButton.gameObject.activeSelf; }
		set { CancelButton.gameObject.SetActive(value); }
	}

	public bool IsDeleteButtonVisible
	{
		get { return DeleteButton.gameObject.activeSelf; }
		set { DeleteButton.gameObject.SetActive(value); }
	}

	/// <summary>
	/// Each button raises its own event when clicked.
	/// </summary>
	void Awake()
	{
		ConfirmButton.onClick.AddListener(ConfirmButtonClicked);
		CancelButton.onClick.AddListener(CanceledButtonClicked);
		DeleteButton.onClick.AddListener(DeleteButtonClicked);
		RotateRightButton.onClick.AddListener(RotateRightButtonClicked);
	}

	/// <summary>
	/// This method is public, so code can also call it. It raises Confirmed only when a handler is
	/// subscribed, so a click with no subscribers does nothing.
	/// </summary>
	public void ConfirmButtonClicked()
	{
		if(Confirmed != null) Confirmed();
	}

	public void CanceledButtonClicked()
	{
		if(Canceled != null) Canceled();
	}

	public void DeleteButtonClicked()
	{
		if(Deleted != null) Deleted();
	}

	public void RotateRightButtonClicked()
	{
		if(RotateRight != null) RotateRight();
	}
}
