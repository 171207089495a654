/*
 * Progress dialog view: open or close it, and show or hide no-wifi.
 */
using MVC;

public interface IProgressDialogViewPresenter : IBaseViewPresenter
{
    void OpenClose(bool open);
    void ShowNoWifi(bool shouldShow);
}
