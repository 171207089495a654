/*
 * Dialog box view. It shows or hides either immediately or through ShowHide, and sets the title.
 * It creates a rewards-content or message-box body view, and reports close-button clicks and
 * closing as two separate observables.
 */
using MVC;
using UniRx;

namespace DialogBox
{
    public interface IDialogBoxViewPresenter : IBaseViewPresenter
    {
        void ShowHideImmediately( bool show );
        void ShowHide( bool show );
        void SetTitle( string text );
        IRewardsContentViewPresenter InstantiateRewardsContentView();
        IMessageBoxViewPresenter InstantiateMessageBoxViewPresenter();
        IObservable<Unit> OnCloseButtonClicked();
        IObservable<Unit> OnClose();
    }
}
