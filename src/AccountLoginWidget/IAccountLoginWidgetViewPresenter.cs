/*
 * Window view for account login. Getters read the display name and the register and login
 * credentials from the view, and observables report Facebook, login, register and login-options
 * clicks. Setters toggle the info and login panels, the Facebook icon and the warning.
 */
using MVC;
using UniRx;

namespace AccountLoginWidget
{
    public interface IAccountLoginWidgetViewPresenter : IBaseWindowViewPresenter
    {
        /// <summary>
        /// A single flag both opens and closes the window.
        /// </summary>
        void Open( bool shouldOpen );
        IObservable<Unit> OnFacebookLoginButtonClicked();
        string GetDisplayName();
        string GetRegisterUserName();
        string GetRegisterPassword();
        string GetLoginUserName();
        string GetLoginPassword();
        IObservable<Unit> OnLoginButtonClicked();
        IObservable<Unit> OnRegisterButtonClicked();
        void ShowHideInfoPanel( bool show );
        void ShowHideLoginPanel( bool show );
        IObservable<Unit> OnLoginOptionsButtonClicked();
        void SetDisplayName( string displayName );
        void SetFacebookLoggedIconVisible( bool visible );
        void SetWarningVisible( bool visible );
    }
}
