/*
 * Gets the game online at startup. `Start` collects services and settings, then runs a MEC
 * coroutine while the progress dialog stays open. The coroutine waits until GS reports available,
 * calling `GS.Reconnect` and showing a no-wifi notice each time the reconnect interval runs out.
 * `Login` then takes one of three paths: it goes straight to `OnSuccessfulLogin` when a session
 * and user id already exist, shows the username/password panel when a username is stored, or calls
 * `LoginWithDevice`. `LoadFromSaveGame` picks the local save first, then a newer server save, else
 * `StartNormalGym`.
 */
using System.Collections.Generic;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Core;
using MEC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public partial class StartupAuthentication : MonoBehaviour
{
    [SerializeField]
    private string NormalGymRoomName;

    [Header("References")]
    [SerializeField]
    private GameObject UserPasswordLoginPanel;
    [SerializeField]
    private InputField UsernameText;
    [SerializeField]
    private InputField PasswordText;

    /// <summary>
    /// `Login` checks whether this PlayerPrefs key exists to choose the manual login panel over
    /// device login; only the username is read back from it.
    /// </summary>
    public const string KEY_USERNAME = "Username";
    public const string KEY_FACEBOOKLOGGED = "FacebookLogged";

    private CloudLoadSaveService _cloudSaveService;
    private IVersionUpgradeService _versionUpgradeService;
    private HasSaveGameRequest _hasSaveGameEvent;
    private DialogBox.IDialogBoxController _dialogBoxController;
    private IProgressDialogService _progressDialog;

    private BuildSettings _buildSettings;
    private float _reconnectCounter;

    /// <summary>
    /// These getters resolve the service on first access and cache it in the backing field.
    /// </summary>
    private DialogBox.IDialogBoxController DialogBoxController => _dialogBoxController ?? (_dialogBoxController = Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>());
    private IProgressDialogService ProgressDialog => _progressDialog ?? (_progressDialog = Singleton<ServiceLocator>.Instance.GetService<IProgressDialogService>());

    private void Start()
    {
        _cloudSaveService = Singleton<ServiceLocator>.Instance.GetService<CloudLoadSaveService>();
        _versionUpgradeService = Singleton<ServiceLocator>.Instance.GetService<IVersionUpgradeService>();

        _buildSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<BuildSettings>();
        // The countdown starts at the full interval, so the first `GS.Reconnect` only happens
        // after that many seconds without availability.
        _reconnectCounter = _buildSettings.ReconnectCounterOnStartup;

        _hasSaveGameEvent = new HasSaveGameRequest();

        Timing.RunCoroutine(WaitForGSAvailable());
    }

    private IEnumerator<float> WaitForGSAvailable()
    {
        ProgressDialog.Open();

        // Because this is a do-while loop, at least one frame passes before `Login`, even when GS
        // is already available.
        do
        {
            // `Time.deltaTime` is scaled time. With an interval of 5 at 60 fps, roughly 300 frames
            // pass between reconnects. If `Time.timeScale` is 0, the countdown does not fall.
            _reconnectCounter -= Time.deltaTime;
            if (_reconnectCounter < 0.0f)
            {
                GS.Reconnect();
                _reconnectCounter = _buildSettings.ReconnectCounterOnStartup;
                ProgressDialog.ShowNoWifi(true);
            }

            yield return Timing.WaitForOneFrame;
        }
        while (GS.Available == false);

        // The no-wifi notice is cleared here whether or not it was ever shown.
        ProgressDialog.ShowNoWifi(false);

        Login();
    }

    private void Login()
    {
        // Both checks must pass: an authenticated GS session alone is not enough without a
        // non-empty `UserID`.
        if (GS.Authenticated && !string.IsNullOrEmpty(_cloudSaveService.UserID))
        {
            Debug.LogFormat("#UserLogin# Already authenticated UserId {0}", _cloudSaveService.UserID);

            OnSuccessfulLogin();

            return;
        }

        if (PlayerPrefs.HasKey(KEY_USERNAME))
        {
            UserPasswordLoginPanel.SetActive(true);
            UsernameText.text = PlayerPrefs.GetString(KEY_USERNAME);
            // The progress dialog is closed so the player can use the login panel.
            ProgressDialog.Close();
        }
        else
        {
            LoginWithDevice();
        }
    }

    private void LoadFromSaveGame()
    {
        PlayerCloudData playerData = _cloudSaveService.GetPlayerData();
        // Priority order: a local save file wins, then the `HasNewSave` flag on the request
        // created in `Start`, otherwise a fresh gym.
        if (playerData.HasSaveFile())
        {
            LoadLocalSaveFile();
        }
        else if (_hasSaveGameEvent.HasNewSave)
        {
            LoadGameFromServer();
        }
        else
        {
            StartNormalGym();
        }
    }
}
