using Cloud;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Logging in, choosing the save and leaving for the gym.
/// </summary>
public partial class StartupAuthentication
{
    [SerializeField]
    private Button LoginButton;

    private void Awake()
    {
        LoginButton.onClick.AddListener(OnUserPasswordLoginClicked);
    }

    /// <summary>
    /// The login button of the user name and password panel.
    /// </summary>
    private void OnUserPasswordLoginClicked()
    {
        var username = UsernameText.text;
        var authRequest = _cloudSaveService.GetRequest<UserPasswordAuthRequest>();

        ProgressDialog.Open();
        authRequest.Execute(username, PasswordText.text).Take(1).Subscribe(_ =>
        {
            if (!authRequest.Success)
            {
                ProgressDialog.Close();
                DialogBoxController.ShowMessageBox("ERROR LOGIN", authRequest.Error);
                return;
            }

            PlayerPrefs.SetString(KEY_USERNAME, username);
            PlayerPrefs.Save();
            UserPasswordLoginPanel.SetActive(false);
            OnSuccessfulLogin();
        });
    }

    private void LoginWithDevice()
    {
        var deviceAuthRequest = _cloudSaveService.GetRequest<DeviceAuthRequest>();
        deviceAuthRequest.Execute().Take(1).Subscribe(_ =>
        {
            if (!deviceAuthRequest.Success)
            {
                ProgressDialog.Close();
                DialogBoxController.ShowMessageBox("ERROR LOGIN", deviceAuthRequest.Error);
                return;
            }

            OnSuccessfulLogin();
        });
    }

    /// <summary>
    /// Version check, then server time, features, the names and whether the server has a save;
    /// then the save is chosen.
    /// </summary>
    private void OnSuccessfulLogin()
    {
        Debug.LogFormat("#UserLogin# Logged in UserId {0}", _cloudSaveService.UserID);
        ProgressDialog.Open();

        var versionCheck = _cloudSaveService.GetRequest<VersionCheckRequest>();
        versionCheck.Execute(AppVersionHelper.GetAppVersion(), AppVersionHelper.GetVersionCode()).Take(1).Subscribe(_ =>
        {
            if (!versionCheck.VersionIsOK)
            {
                ProgressDialog.Close();
                DialogBoxController.ShowMessageBox("NEW VERSION", "Please update the game to the newest version.");
                return;
            }

            _cloudSaveService.GetRequest<GetServerTimeRequest>().Execute().Take(1)
                .SelectMany(__ => _cloudSaveService.GetRequest<GetFeaturesRequest>().Execute().Take(1))
                .SelectMany(__ => _cloudSaveService.GetRequest<GetNameDBRequest>().Execute().Take(1))
                .SelectMany(__ => _hasSaveGameEvent.Execute().Take(1))
                .Subscribe(__ => LoadFromSaveGame());
        });
    }

    /// <summary>
    /// A file whose hash does not match the one recorded when it was written is not trusted: the
    /// server's save is taken instead, if there is one.
    /// </summary>
    private void LoadLocalSaveFile()
    {
        PlayerCloudData playerData = _cloudSaveService.GetPlayerData();
        playerData.LoadFromFile().ObserveOnMainThread().Take(1).Subscribe(hashMatches =>
        {
            if (!hashMatches && _hasSaveGameEvent.HasNewSave)
            {
                Debug.LogWarning("#SaveGame# Local save hash mismatch, loading the server save");
                LoadGameFromServer();
                return;
            }

            Debug.Log("#SaveGame# Loading local save");
            playerData.Deserialize();
            OnSaveGameLoaded();
        });
    }

    private void LoadGameFromServer()
    {
        Debug.Log("#SaveGame# Loading server save");
        _cloudSaveService.GetPlayerData().LoadNew(_hasSaveGameEvent.UploadID).Take(1).Subscribe(_ => OnSaveGameLoaded());
    }

    /// <summary>
    /// A new player starts from the level layout, stamped with the current server time.
    /// </summary>
    private void StartNormalGym()
    {
        Debug.Log("#SaveGame# Starting a new gym " + NormalGymRoomName);
        RoomData.LoadLevel(NormalGymRoomName).ObserveOnMainThread().Take(1).Subscribe(roomData =>
        {
            SaveGameV1 saveGame = _cloudSaveService.GetPlayerData().SaveGame;
            saveGame.LayoutData = roomData.Floors[0];
            saveGame.ServerTime = _cloudSaveService.GetRequest<GetServerTimeRequest>().ServerTime;
            OnSaveGameLoaded();
        });
    }

    /// <summary>
    /// Offline time, version upgrade and the competitions of the save's level, then the gym.
    /// </summary>
    private void OnSaveGameLoaded()
    {
        PlayerCloudData playerData = _cloudSaveService.GetPlayerData();
        var serverTime = _cloudSaveService.GetRequest<GetServerTimeRequest>().ServerTime;
        playerData.CalculateSecondsPassedSinceSave(serverTime);
        // The game clock goes on from now; the time away is in SecondsPassedSinceSave.
        playerData.SaveGame.ServerTime = serverTime;

        _versionUpgradeService.Upgrade().Take(1)
            .SelectMany(_ => _cloudSaveService.GetRequest<GetCompetitionsRequest>().Execute(playerData.SaveGame.Level.Value).Take(1))
            .Subscribe(_ =>
            {
                ProgressDialog.Close();
                SceneHelper.LoadGameScene();
            });
    }
}
