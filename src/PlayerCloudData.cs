/*
 * Keeps one player's save game in step between memory, a local JSON file checked by a stored hash,
 * and the game backend. Serializing fills SaveGameRawData, which the file writes and the upload in
 * Save send as they stand; loading from file or URL fills it first and Deserialize then rebuilds
 * SaveGame from it. Load sends a backend event, and OnSuccess builds the save from the script data
 * in the reply and lays the player stats on top. The local hash is kept in PlayerPrefs under a key
 * built from the user ID, so the file path and the hash both follow the current user.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UniRx;
using UnityEngine;

public class PlayerCloudData : BaseRequest
{
    public SaveGameV1 SaveGame { get; private set; }
    public string SaveGameRawData { get; private set; }
    public double SecondsPassedSinceSave { get; private set; }
    public string PersistedWithVersion { get; private set; }

    private string UserID { get { return _cloudLoadSaveService.UserID; } }

    private readonly JsonSerializerSettings _serilizerSettings;
    private readonly Cloud.ICloudLoadSaveService _cloudLoadSaveService;
    private readonly string _versionString;
    private readonly Subject<Unit> _newLoadSubject;
    private readonly Subject<Unit> _newSaveSubject;
    private readonly BuildSettings _buildSettings;
    private readonly DateTime _minimumPossibleTime;

    /// <summary>
    /// Starts with an empty save stamped with this build's version, so SaveGame and
    /// PersistedWithVersion can be read before any load.
    /// </summary>
    public PlayerCloudData(Cloud.ICloudLoadSaveService cloudLoadSaveService, JsonSerializerSettings settings, BuildSettings buildSettings)
    {
        _cloudLoadSaveService = cloudLoadSaveService;
        _serilizerSettings = settings;
        _buildSettings = buildSettings;
        _newLoadSubject = new Subject<Unit>();
        _newSaveSubject = new Subject<Unit>();
        _versionString = AppVersionHelper.GetFullAppVersion();
        _minimumPossibleTime = new DateTime(2018, 1, 1);
        SecondsPassedSinceSave = 0.0d;
        SaveGame = new SaveGameV1();
        SaveGame.ClientVersion = _versionString;
        PersistedWithVersion = _versionString;
    }

    public IObservable<Unit> Load()
    {
        // The reply goes to the base class callback; the save itself is built in OnSuccess.
        new GameSparks.Api.Requests.LogEventRequest()
                   .SetEventKey("LOADGAME")
               .Send(OnResponseCallback);
        return GetSubject();
    }
    public IObservable<Unit> LoadNew(string uploadId)
    {
        Debug.Log("#SaveGame# Loading save with uploadId " + uploadId);
        new GameSparks.Api.Requests.GetUploadedRequest()
            .SetUploadId(uploadId)
            .Send(response =>
            {
                if (string.IsNullOrEmpty(response.Url))
                {
                    Debug.LogWarning("#SaveGame# Url null on load game request");
                    return;
                }
                // Only the first downloaded result is used. Once it is deserialized, the local
                // save file is deleted, so the stored hash no longer has a file to match.
                ObservableWWW.Get(response.Url).Take(1).Subscribe(data =>
                {
                    SaveGameRawData = data;
                    Deserialize();

                    SaveGameRawData = null;
                    File.Delete(GetSaveFilePath());
                    _newLoadSubject.OnNext(Unit.Default);
                });
            });
        return _newLoadSubject;
    }

    /// <summary>
    /// The body is not serialized here: SaveGameRawData must already be filled, for example by
    /// SaveToFile or SerializeData.
    /// </summary>
    public IObservable<Unit> Save(bool important = false)
    {
        SaveGame.ClientVersion = _versionString;

        var encoder = Encoding.UTF8;
        var gsData = new GameSparks.Core.GSRequestData();
        gsData.AddBoolean("important", important);
        gsData.AddBoolean("saga", true);
        new GetUploadUrlRequest()
            .SetUploadData(gsData)
            .Send(response =>
            {
                if (string.IsNullOrEmpty(response.Url))
                {
                    Debug.LogWarning("#SaveGame# Url null on save game request");
                    // Subscribers are told even when no upload URL comes back, so a caller waiting
                    // on the save is not left hanging.
                    _newSaveSubject.OnNext(Unit.Default);
                    return;
                }
                var www = new WWWForm();
                www.AddBinaryData("file", encoder.GetBytes(SaveGameRawData), "savegame.json", "application/json");
                ObservableWWW.Post(response.Url, www).Take(1).Subscribe(x =>
                {
                    Debug.Log("#SaveGame# Sucessful server saved");
                    _newSaveSubject.OnNext(Unit.Default);
                });
            });

        // Every Save call shares this one subject, so a subscriber also sees completions of saves
        // started earlier.
        return _newSaveSubject;
    }

    public bool HasSaveFile()
    {
        var path = GetSaveFilePath();
        return File.Exists(path);
    }

    public IObservable<bool> LoadFromFile()
    {
        var path = GetSaveFilePath();
        // The stored hash is read here, before the background read starts, and later compared with
        // the hash of the file text.
        var recoredHashValue = PlayerPrefs.GetString(UserID + "SAVEHASH");
        // The raw text is stored but not deserialized; the caller must call Deserialize after a
        // true result.
        return Observable.Start(() => File.ReadAllText(path)).Select(data =>
        {
            SaveGameRawData = data;
            if (_buildSettings.DebugForceLoadLocal)
            {
                return true;
            }
            var dataBytes = Encoding.ASCII.GetBytes(data);
            var sha = new SHA1Managed();
            var hashValue = sha.ComputeHash(dataBytes).ToHex();
            // The file text is hashed the same way HashData does, so a file written by SaveToFile
            // compares equal as long as it is unchanged.
            return recoredHashValue.Equals(hashValue);
        });
    }

    public void SaveToFile()
    {
        // PreSave runs before serializing so the JSON holds whatever it sets.
        SaveGame.PreSave();
        var fullSaveFilePath = GetSaveFilePath();

        SerializeData();
        File.WriteAllText(fullSaveFilePath, SaveGameRawData);

        var hash = HashData(SaveGameRawData);
        SaveHash(hash);

        Debug.Log("#SaveGame# Local persist to " + fullSaveFilePath);
    }

    public IObservable<string> SaveToFileOnThread()
    {
        SaveGame.PreSave();
        var fullSaveFilePath = GetSaveFilePath();

        SerializeData();
        // Copying to a local means that a later change to SaveGameRawData does not alter the text
        // written on the worker thread.
        var rawData = SaveGameRawData;

        return Observable.Start(() =>
        {
            File.WriteAllText(fullSaveFilePath, rawData);
            return HashData(rawData);
        }).ObserveOnMainThread().Select(hash =>
        {
            SaveHash(hash);
            Debug.Log("#SaveGame# Local persist to " + fullSaveFilePath);
            return fullSaveFilePath;
        });
    }

    public void Deserialize()
    {
        SaveGame = JsonConvert.DeserializeObject<SaveGameV1>(SaveGameRawData, _serilizerSettings);
        PersistedWithVersion = SaveGame.ClientVersion;
    }

    public void CalculateSecondsPassedSinceSave(DateTime currentServerTime)
    {
        // A save time earlier than the fixed minimum is replaced by the current time, so the
        // elapsed time comes out as zero.
        if (SaveGame.ServerTime < _minimumPossibleTime)
        {
            Debug.LogError("SaveGame.ServerTime before 2018! " + SaveGame.ServerTime);
            SaveGame.ServerTime = currentServerTime;
        }

        // For example, a save at 10:00:00 and a current time of 10:05:00 give 300 seconds.
        SecondsPassedSinceSave = (currentServerTime - SaveGame.ServerTime).TotalSeconds;

        if (SecondsPassedSinceSave < 0.0d)
        {
            Debug.LogErrorFormat("Current server time older than save game server time! currentServerTime {0}  SaveGame.ServerTime {1}",
                currentServerTime, SaveGame.ServerTime);
            // A save time later than the current time is clamped to zero seconds rather than left
            // negative.
            SecondsPassedSinceSave = 0.0d;
        }
    }

    public void SerializeData()
    {
        SaveGameRawData = JsonConvert.SerializeObject(SaveGame, _serilizerSettings);
    }

    protected override void OnSuccess(GSTypedResponse response)
    {
        var newResponse = (LogEventResponse)response;
        var responseData = newResponse.ScriptData;

        SaveGameRawData = responseData.GetString("saveGame");
        Deserialize();
        // This overwrites the version that Deserialize took from the save's ClientVersion.
        PersistedWithVersion = responseData.GetString("version");

        var playerData = responseData.GetGSData("playerData");
        // Each player stat replaces the deserialized value only when its key is present, so
        // missing keys keep the save's own values.
        if (playerData.GetInt("Level") != null) SaveGame.Level.Value = playerData.GetInt("Level").Value;

        if (playerData.GetInt("XP") != null) SaveGame.Experience.Value = playerData.GetInt("XP").Value;

        if (playerData.GetInt("TutorialProgress") != null)
            SaveGame.TutorialProgress.Value = playerData.GetInt("TutorialProgress").Value;

        if (playerData.GetLong("Coins") != null) SaveGame.Coins.Value = playerData.GetLong("Coins").Value;

        if (playerData.GetInt("Gems") != null) SaveGame.Gems.Value = playerData.GetInt("Gems").Value;

        if (playerData.GetInt("Crowns") != null) SaveGame.Crowns.Value = playerData.GetInt("Crowns").Value;

        if (playerData.GetInt("Prestige") != null) SaveGame.Prestige.Value = playerData.GetInt("Prestige").Value;

        if (playerData.GetInt("TotalSpeedUps") != null) 
            SaveGame.TotalSpeedUps.Value = playerData.GetInt("TotalSpeedUps").Value;

        if (playerData.GetFloat("PrestigePool") != null)
            SaveGame.PrestigePool.Value = playerData.GetFloat("PrestigePool").Value;

        if (playerData.GetFloat("TimeSinceGameStart") != null)
            SaveGame.TimeSinceGameStart.Value = playerData.GetFloat("TimeSinceGameStart").Value;
    }

    private string GetSaveFilePath()
    {
        // The debug flag uses one fixed file name for every user, matching LoadFromFile, which
        // also skips the hash check in that mode.
        if (_buildSettings.DebugForceLoadLocal)
        {
            return Path.Combine(Application.persistentDataPath, "save.json");
        }
        return Path.Combine(Application.persistentDataPath, UserID + "_save.json");
    }

    private string HashData(string data)
    {
        // ASCII encoding turns characters outside ASCII into '?', but the write side and the check
        // side both hash this way, so they still agree.
        var dataBytes = Encoding.ASCII.GetBytes(data);
        var sha = new SHA1Managed();
        byte[] hash = sha.ComputeHash(dataBytes);
        return hash.ToHex();
    }

    private void SaveHash(string hash)
    {
        // Saved at once so the hash stays paired with the file just written.
        PlayerPrefs.SetString(UserID + "SAVEHASH", hash);
        PlayerPrefs.Save();
    }
}
