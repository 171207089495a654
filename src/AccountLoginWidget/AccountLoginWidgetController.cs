/*
 * Drives the account login window: it opens and closes the view when the shared window status
 * changes, moves between the info and login panels, and runs login and registration against the
 * cloud service. Every login or registration first persists local data to the server, then sends
 * the credentials request; on success it stores the username in PlayerPrefs. A successful login
 * reloads the startup scene. At construction the account details request fills in the display name
 * and the Facebook icon, and sets the guest flag. All view subscriptions are tied to the
 * presenter's lifetime through AddTo.
 */
using DialogBox;
using Cloud;
using System;
using UniRx;
using UnityEngine;

namespace AccountLoginWidget
{
	public class AccountLoginWidgetController
	{
		#region Declaration
		/// <summary>
		/// Not readonly because the ProgressDialog property fills it on first use.
		/// </summary>
		private IProgressDialogService _progressDialog;
		private readonly IAnalyticsService _analytics;
		private readonly ICloudLoadSaveService _cloudService;
		private readonly IAccountLoginWidgetViewPresenter _viewPresenter;
		/// <summary>
		/// Backing field for IsGuest; write through the property so the warning on the view stays
		/// in sync.
		/// </summary>
		private bool _isGuest;
		#endregion

		#region Public Functions
		public AccountLoginWidgetController(IAccountLoginWidgetViewPresenter viewPresenter)
		{
			_analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();

			_viewPresenter = viewPresenter;

			IsGuest = false;

			// The window service owns this status, so setting IsOpen.Value here opens or closes
			// the window for everyone who watches it.
			IsOpen = Singleton<ServiceLocator>.Instance.GetService<IWindowService>().GetWindowStatus(WindowType.AccountLogin);

			// Each change of the open state resets the view to the info panel with the login panel
			// hidden, so a reopened window never shows a half-filled form.
			IsOpen.Subscribe(open =>
            {
                _viewPresenter.Open(open);
                _viewPresenter.ShowHideInfoPanel(true);
				_viewPresenter.ShowHideLoginPanel(false);
            }).AddTo(viewPresenter);

			viewPresenter.OnCloseButtonClicked().Subscribe(_ =>
			{
				IsOpen.Value = false;
			}).AddTo(viewPresenter);

			viewPresenter.OnLoginOptionsButtonClicked().Subscribe(_ =>
			{
				_viewPresenter.ShowHideInfoPanel(false);
				_viewPresenter.ShowHideLoginPanel(true);
			}).AddTo(viewPresenter);

			_viewPresenter.SetFacebookLoggedIconVisible(false);

			_cloudService = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();

			var getFeaturesRequest = _cloudService.GetRequest<GetFeaturesRequest>();
			var forceFeaturesRequest = _cloudService.GetRequest<ForceFeaturesRequest>();

			// ThrottleFirst lets the first click through and drops repeat clicks for two seconds,
			// so double taps do not send two logins; local data is persisted before the
			// credentials are read and sent.
			viewPresenter.OnLoginButtonClicked().ThrottleFirst(TimeSpan.FromSeconds(2.0)).Subscribe(_ =>
			{
				ProgressDialog.Open();

				_cloudService.PersistToServer(false).Take(1).Subscribe(___ =>
				{
					string username = _viewPresenter.GetLoginUserName();
					string password = _viewPresenter.GetLoginPassword();

					LoginWithUsernameAndPassword(username, password);
				});
			}).AddTo(_viewPresenter);

			// Registration persists local data first, like login, then creates the account with
			// the display name, username and password read from the view.
			_viewPresenter.OnRegisterButtonClicked().ThrottleFirst(TimeSpan.FromSeconds(2.0)).Subscribe(_ =>
            {
				ProgressDialog.Open();

				_cloudService.PersistToServer(false).Take(1).Subscribe(____ =>
				{
					string displayName = _viewPresenter.GetDisplayName();
					string username = _viewPresenter.GetRegisterUserName();
					string password = _viewPresenter.GetRegisterPassword();

					var userRegRequest = _cloudService.GetRequest<UserRegRequest>();

					userRegRequest.Execute(displayName, username, password).Take(1).Subscribe(__ =>
					{
						// The progress dialog is closed here before the result is checked; on the
						// non-guest path LoginWithUsernameAndPassword closes it again after its
						// own request.
						ProgressDialog.Close();

						IDialogBoxController dialogService = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();

						if (!userRegRequest.Success)
						{
							dialogService.ShowMessageBox("registration error".ToUpper(), userRegRequest.Error);

							return;
						}
						else
						{
							_analytics.TrackPlayerRegistered("username");

							PlayerPrefs.SetInt("FacebookLogged", 0);
							PlayerPrefs.SetString("Username", username); 
							PlayerPrefs.Save();

							// A guest account is converted in place: the window closes, no new
							// login or scene reload happens, and the feature flags already held by
							// getFeaturesRequest are sent back through the force request.
							if (IsGuest)
							{
								_viewPresenter.SetDisplayName(displayName);

								IsOpen.Value = false;
								IsGuest = false;

								dialogService.ShowMessageBox("registration success".ToUpper(), "Successfully registered account");							

								forceFeaturesRequest.Execute(getFeaturesRequest.IsRushHourEnabled, getFeaturesRequest.IsDirtDayEnabled);
							}
							else
							{
								// A non-guest registration signs in at once with the new
								// credentials, which ends in a startup scene reload on success.
								LoginWithUsernameAndPassword(username, password);
							}
						}
					});
				});
            }).AddTo(_viewPresenter);

			var accountDetailsRequest = _cloudService.GetRequest<GetAccountDetailsRequest>();

			accountDetailsRequest.Execute().Subscribe(_ =>
			{
				bool hasExternalID = accountDetailsRequest.HasFBExternalID;

				_viewPresenter.SetFacebookLoggedIconVisible(hasExternalID);
				_viewPresenter.SetDisplayName(accountDetailsRequest.DisplayName);

				// An empty or null display name counts as not a guest; otherwise any name
				// containing "guest", in any case, marks the account as a guest, e.g. "Guest_4821"
				// gives true.
				if (string.IsNullOrEmpty(accountDetailsRequest.DisplayName))
				{
					IsGuest = false;
				}
				else
				{
					IsGuest = accountDetailsRequest.DisplayName.ToLower().Contains("guest");
				}
			}).AddTo(_viewPresenter);
		}
		#endregion

		#region Private Properties
		private ReactiveProperty<bool> IsOpen { get; set; }

		/// <summary>
		/// Each write also toggles the view's warning and logs the new value, so setting the same
		/// value twice still refreshes the view.
		/// </summary>
		private bool IsGuest
		{
			get { return _isGuest; }
			set
			{
				_isGuest = value;

				_viewPresenter.SetWarningVisible(_isGuest);

				Debug.Log("#UserLogin# isGuest " + _isGuest);
			}
		}

		/// <summary>
		/// The service is looked up lazily on first access and then cached in _progressDialog.
		/// </summary>
		private IProgressDialogService ProgressDialog
		{
			get
			{
				if (_progressDialog == null)
				{
					_progressDialog = Singleton<ServiceLocator>.Instance.GetService<IProgressDialogService>();
				}
				return _progressDialog;
			}
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Shared final step of login and registration: closes the progress dialog, shows the
		/// request error on failure, or clears the Facebook flag, stores the username and reloads
		/// the startup scene on success.
		/// </summary>
		private void LoginWithUsernameAndPassword(string username, string password)
		{
			var loginReq = _cloudService.GetRequest<UserPasswordAuthRequest>();

			loginReq.Execute(username, password).Take(1).Subscribe(__ =>
			{
				ProgressDialog.Close();

				if (!loginReq.Success)
				{
					IDialogBoxController dialogService = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();

					dialogService.ShowMessageBox("Error login".ToUpper(), loginReq.Error);

					return;
				}

				PlayerPrefs.SetInt("FacebookLogged", 0);
				PlayerPrefs.SetString("Username", username);
				PlayerPrefs.Save();

				SceneHelper.LoadStartup();
			});
		}
		#endregion
	}
}
