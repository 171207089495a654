/*
 * Connects the issue-report window to the window service and the issue reporter service. The
 * window's open status drives the view, and the close button sets it to false. Send checks that a
 * message was written, opens the progress dialog and calls ReportIssue; on the first result it
 * closes the dialog, shows a success message and closes the window, while a failure only closes
 * the dialog. All subscriptions are tied to the view presenter.
 */
using UniRx;

public class IssueReporterController
{
    public IssueReporterController(IIssueReporterViewPresenter viewPresenter)
    {
        var issueReporterService = Singleton<ServiceLocator>.Instance.GetService<IIssueReporterService>();

        // isOpen is the window service's reactive status, so setting its Value to false closes the
        // window both for the service and through the subscription below.
        var isOpen = Singleton<ServiceLocator>.Instance.GetService<IWindowService>().GetWindowStatus(WindowType.IssueReporter);
        isOpen.Subscribe(open => { viewPresenter.OpenClose(open); }).AddTo(viewPresenter);
        
        viewPresenter.OnCloseButtonClicked().Subscribe(_ => { isOpen.Value = false; }).AddTo(viewPresenter);
        
        viewPresenter
            .OnSendButtonClicked().Subscribe(_ =>
            {
                var dialogBox = Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>();
                // Only the message is checked; the email is passed on exactly as typed, even when
                // empty.
                var email = viewPresenter.GetEmail();
                var message = viewPresenter.GetMessage();

                if (string.IsNullOrEmpty(message))
                {
                    dialogBox.ShowMessageBox("NO MESSAGE", "Please, write us something...");
                    return;
                }

                var progressDialog = Singleton<ServiceLocator>.Instance.GetService<IProgressDialogService>();
                progressDialog.Open();

                // The progress dialog closes when the report emits a value or fails, and only the
                // first value is used.
                issueReporterService.ReportIssue(email, message)
                    .Take(1)
                    .Subscribe(__ =>
                    {
                        progressDialog.Close();
                        dialogBox.ShowMessageBox("SUCCESS", "Successfully send message!");
                        isOpen.Value = false;
                    }, ex => progressDialog.Close());
            })
            .AddTo(viewPresenter);
    }
}
