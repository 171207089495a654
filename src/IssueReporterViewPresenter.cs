/*
 * Unity view for the issue-report window: it shows or hides its Base object, returns the raw text
 * of the email and message fields, and exposes send clicks as an observable.
 */
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class IssueReporterViewPresenter : BaseWindowViewPresenter, IIssueReporterViewPresenter
{
    [SerializeField] private GameObject Base = null;
    [SerializeField] private InputField EmailInputField = null;
    [SerializeField] private InputField MessageInputField = null;
    [SerializeField] private Button SendButton = null;

    public void OpenClose(bool open)
    {
        Base.SetActive(open);
    }

    public string GetEmail()
    {
        return EmailInputField.text;
    }

    public string GetMessage()
    {
        return MessageInputField.text;
    }

    public IObservable<Unit> OnSendButtonClicked()
    {
        return SendButton.OnClickAsObservable();
    }
}
