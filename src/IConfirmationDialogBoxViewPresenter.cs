/*
 * Confirmation dialog view: accept and decline click streams, text setting, and show or hide.
 */
using MVC;
using UniRx;

public interface IConfirmationDialogBoxViewPresenter : IBaseViewPresenter
{
    IObservable<Unit> OnAcceptClicked();
    IObservable<Unit> OnDeclineClicked();
    void SetText(string title, string content);
    void Show(bool shouldShow);
}
