/// <summary>
/// Service that shows and hides the progress dialog's loading indicator and, separately, its
/// no-wifi indicator. Opens are not counted, so one Close hides the loading indicator however many
/// Opens came before.
/// </summary>
public class ProgressDialogController : IProgressDialogService, IService
{
    private readonly IProgressDialogViewPresenter _viewPresenter;

    public ProgressDialogController(IProgressDialogViewPresenter viewPresenter)
    {
        _viewPresenter = viewPresenter;
    }

    public void Open()
    {
        _viewPresenter.OpenClose(true);
    }

    public void Close()
    {
        _viewPresenter.OpenClose(false);
    }

    public void ShowNoWifi(bool shouldShow)
    {
        _viewPresenter.ShowNoWifi(shouldShow);
    }
}
