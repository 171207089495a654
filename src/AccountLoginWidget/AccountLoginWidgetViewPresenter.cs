/*
 * Window view for account login and registration. It exposes the text typed into the display-name,
 * login and register fields through plain getters, and turns the login, register, login-options
 * and Facebook buttons into click streams. A caller can also toggle the whole window, its info and
 * login panels, the display-name label, a Facebook icon and a warning. It holds no state of its
 * own, and each method reads or writes a serialized scene reference, so those references must be
 * assigned in the inspector.
 */
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace AccountLoginWidget
{
    public class AccountLoginWidgetViewPresenter : BaseWindowViewPresenter, IAccountLoginWidgetViewPresenter
    {
        [SerializeField] private GameObject Base;
        [SerializeField] private GameObject InfoPanel;
        [SerializeField] private GameObject LoginPanel;
        [SerializeField] private InputField DisplayNameLogin;
        [SerializeField] private InputField UserNameLogin;
        [SerializeField] private InputField PasswordLogin;
        [SerializeField] private InputField UserNameRegister;
        [SerializeField] private InputField PasswordRegister;
        [SerializeField] private Button LoginButton;
        [SerializeField] private Button RegisterButton;
        [SerializeField] private Button FacebookLoginButton;
        [SerializeField] private Button LoginOptionsButton;
        [SerializeField] private Text DisplayNameText;
        [SerializeField] private GameObject LoggedWithFacebookIcon;
        [SerializeField] private GameObject Warning;

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        /// <summary>
        /// Each call returns a fresh click stream, so a subscriber must tie its subscription to
        /// some lifetime or it stays live.
        /// </summary>
        public IObservable<Unit> OnFacebookLoginButtonClicked()
        {
            return FacebookLoginButton.OnClickAsObservable();
        }

        /// <summary>
        /// Reads the display name typed into the login input field, not the DisplayNameText label
        /// that SetDisplayName writes.
        /// </summary>
        public string GetDisplayName()
        {
            return DisplayNameLogin.text;
        }

        public string GetRegisterUserName()
        {
            return UserNameRegister.text;
        }

        public string GetRegisterPassword()
        {
            return PasswordRegister.text;
        }

        public string GetLoginUserName()
        {
            return UserNameLogin.text;
        }

        public string GetLoginPassword()
        {
            return PasswordLogin.text;
        }

        public IObservable<Unit> OnLoginButtonClicked()
        {
            return LoginButton.OnClickAsObservable();
        }

        public IObservable<Unit> OnRegisterButtonClicked()
        {
            return RegisterButton.OnClickAsObservable();
        }

        public void ShowHideInfoPanel(bool show)
        {
            InfoPanel.SetActive(show);
        }

        public void ShowHideLoginPanel(bool show)
        {
            LoginPanel.SetActive(show);
        }

        public IObservable<Unit> OnLoginOptionsButtonClicked()
        {
            return LoginOptionsButton.OnClickAsObservable();
        }

        public void SetDisplayName(string displayName)
        {
            DisplayNameText.text = displayName;
        }

        public void SetFacebookLoggedIconVisible(bool visible)
        {
            LoggedWithFacebookIcon.SetActive(visible);
        }

        public void SetWarningVisible(bool visible)
        {
            Warning.SetActive(visible);
        }
    }
}
