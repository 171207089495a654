/*
 * Issue report window: open or close, read email and message, send clicks.
 */
using MVC;
using UniRx;

public interface IIssueReporterViewPresenter : IBaseWindowViewPresenter, IBaseViewPresenter
{
    void OpenClose(bool open);
    string GetEmail();
    string GetMessage();
    IObservable<Unit> OnSendButtonClicked();
}
