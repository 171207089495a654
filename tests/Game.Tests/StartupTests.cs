/*
 * Starts the game from its startup scene on a new data folder for each test and follows it to the
 * gym. It checks logging in, choosing and loading saves, save round trips, version upgrades, the
 * offline notice, issue reports and cloud uploads. Helpers find UI by object name, set input
 * fields or invoke onClick directly, and read what the server stored under
 * GameSparksServer.DataPath. A restart is another GameHarness.Start on the same _path, so local
 * saves carry over. Tests that share a server with another device set DataPath, which TearDown
 * clears.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Cloud;
using DialogBox;
using GameSparks;
using GameSparks.Api.Requests;
using NUnit.Framework;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// From start to gym: login, choosing the save, saving and loading, version upgrade, no connection.
/// </summary>
public class StartupTests
{
    /// <summary>
    /// Set anew in SetUp, so no test sees another test's saves.
    /// </summary>
    private string _path;

    [SetUp]
    public void SetUp()
    {
        _path = GameHarness.NewDataPath();
    }

    [TearDown]
    public void TearDown()
    {
        GameSparksServer.DataPath = null;
    }

    /// <summary>
    /// Looked up on every access, so after a restart it gives the new service and save.
    /// </summary>
    private static ICloudLoadSaveService Cloud
    {
        get { return Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>(); }
    }

    private static SaveGameV1 Save
    {
        get { return Cloud.GetPlayerData().SaveGame; }
    }

    private static void RunToGym()
    {
        GameHarness.RunUntil(() => SceneManager.GetActiveScene().name == "_Gym", 30f, "the gym scene");
        Engine.Run(0.5f);
    }

    private static void Click(string button)
    {
        // Takes the first interactable button with that name. LINQ's First throws if there is
        // none. Unlike ProgressionTests.Click, it doesn't check that the button is active or
        // enabled, and it runs no frames.
        Object.FindObjectsOfType<Button>().First(b => b.name == button && b.interactable).onClick.Invoke();
    }

    private static void Type(string field, string text)
    {
        // Setting text goes through the setter, which fires onValueChanged when the value differs,
        // as a typed edit would.
        Object.FindObjectsOfType<InputField>().First(f => f.name == field).text = text;
    }

    private static string[] ShownTexts()
    {
        return Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();
    }

    private static void OpenWindow(WindowType window)
    {
        Singleton<ServiceLocator>.Instance.GetService<IWindowService>().OpenSpecificWindow(window);
        Engine.Step(1f / 30f);
    }

    private static string[] UploadedFiles()
    {
        // Lists the files the server stored under uploads, or an empty array when nothing has been
        // uploaded yet.
        var uploads = Path.Combine(GameSparksServer.DataPath, "uploads");
        return Directory.Exists(uploads) ? Directory.GetFiles(uploads) : new string[0];
    }

    private static bool IsZip(string file)
    {
        var bytes = File.ReadAllBytes(file);
        // A zip file starts with the bytes "PK". Files of two bytes or fewer are not counted.
        return bytes.Length > 2 && bytes[0] == 'P' && bytes[1] == 'K';
    }

    /// <summary>
    /// Resumes the game clock, as the tutorial does once its first step is done.
    /// </summary>
    private static void ResumeTime()
    {
        var timeController = Singleton<ServiceLocator>.Instance.GetService<ITimeController>();
        // Pause(false) is called until IsPaused clears, so every pause in effect is released.
        while (timeController.IsPaused)
        {
            timeController.Pause(false);
        }
    }

    /// <summary>
    /// Another device registers the account on the same server.
    /// </summary>
    private string RegisterElsewhere(string userName, string password)
    {
        // The server folder is set before the start, so this session registers on the server that
        // _path's later session will use. The "-other" folder keeps this device's local files
        // apart. The wait lasts until the registration callback gives the user id.
        GameSparksServer.DataPath = Path.Combine(_path, "server");
        GameHarness.Start(_path + "-other");
        string userId = null;
        new RegistrationRequest().SetDisplayName(userName).SetUserName(userName).SetPassword(password).Send(r => userId = r.UserId);
        GameHarness.RunUntil(() => userId != null, 5f, "the registration");
        return userId;
    }

    /// <summary>
    /// Levels go up one at a time, as the XP service raises them.
    /// </summary>
    private static void LevelUpTo(int level)
    {
        while (Save.Level.Value < level)
        {
            Save.Level.Value++;
        }
    }

    private static Transform StartupRoot(string root)
    {
        // First throws if the active scene has no root with that name.
        return SceneManager.GetActiveScene().GetRootGameObjects().First(g => g.name == root).transform;
    }

    [Test]
    public void ANewPlayerReachesTheGymWithTheNewGymLayout()
    {
        GameHarness.Start(_path);
        RunToGym();

        // The expected layout is read from the level file in streaming assets.
        var layout = JsonUtility.FromJson<RoomData>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Levels", "NormalGym.room")));
        var built = Singleton<ServiceLocator>.Instance.GetService<Gym>().GenRoomData().Floors[0];
        Assert.AreEqual(1, Save.Level.Value);
        // Sorted names are compared, so order doesn't matter but every entity and its count does.
        Assert.AreEqual(layout.Floors[0].Entities.Select(e => e.Name).OrderBy(n => n), built.Entities.Select(e => e.Name).OrderBy(n => n));
    }

    [Test]
    public void AReturningPlayersLocalSaveIsLoaded()
    {
        GameHarness.Start(_path);
        RunToGym();
        LevelUpTo(7);
        Save.Coins.Value = 4321;
        // Going to the background saves the game to its file.
        Engine.SetApplicationPause(true);

        // A second start on the same folder must load the file written on pause.
        GameHarness.Start(_path);
        RunToGym();

        Assert.AreEqual(7, Save.Level.Value);
        Assert.AreEqual(4321, Save.Coins.Value);
    }

    [Test]
    public void TheSaveGameComesBackFromItsJsonUnchanged()
    {
        GameHarness.Start(_path);
        RunToGym();
        // Twenty seconds of play give the save some content.
        Engine.Run(20f);
        var playerData = Cloud.GetPlayerData();
        playerData.SaveGame.PreSave();
        playerData.SerializeData();
        string saved = playerData.SaveGameRawData;

        // Reading the JSON back and writing it again must give the same string, so any field lost
        // or changed in the round trip fails the test.
        playerData.Deserialize();
        playerData.SerializeData();

        Assert.AreEqual(saved, playerData.SaveGameRawData);
    }

    [Test]
    public void TheServerSaveIsLoadedWhenThereIsNoLocalOne()
    {
        GameHarness.Start(_path);
        RunToGym();
        LevelUpTo(9);
        Save.Coins.Value = 999;
        bool uploaded = false;
        // Take(1) ends the subscription after the first answer, and the test waits for it.
        Cloud.PersistToServer().Take(1).Subscribe(_ => uploaded = true);
        GameHarness.RunUntil(() => uploaded, 10f, "the cloud save");
        // With the local file gone, the next start can only get the save from the server.
        File.Delete(Path.Combine(Application.persistentDataPath, Cloud.UserID + "_save.json"));

        GameHarness.Start(_path);
        RunToGym();

        Assert.AreEqual(9, Save.Level.Value);
        Assert.AreEqual(999, Save.Coins.Value);
    }

    [Test]
    public void WithoutTheBackendTheNoWifiNoticeShowsAndTheGameGoesOnOnceItIsBack()
    {
        GameHarness.Start(_path);
        // The server goes offline before the first frame, so the startup never reaches it.
        GameSparksServer.Online = false;
        Engine.Step(1f / 30f);
        var noWifi = StartupRoot("ProgressDialog").Find("View/NoWifi").gameObject;

        GameHarness.RunUntil(() => noWifi.activeSelf, 20f, "the no-wifi notice");
        // While offline, five more seconds must not leave _Startup.
        Engine.Run(5f);
        Assert.AreEqual("_Startup", SceneManager.GetActiveScene().name);

        GameSparksServer.Online = true;
        GameHarness.RunUntil(() => !noWifi.activeSelf, 20f, "the notice to hide");
        RunToGym();
    }

    [Test]
    public void AnOldSaveIsUpgraded()
    {
        GameHarness.Start(_path);
        RunToGym();
        // Marks the save as written by an older client.
        Save.ClientVersion = "1.0.4 (10004)";
#pragma warning disable 618
        Save.Prestige.Value = 3;
#pragma warning restore 618
        LevelUpTo(12);
        Save.Crowns.Value = 40;
        // SaveToFile writes the changed save before the restart reads it.
        Cloud.GetPlayerData().SaveToFile();

        GameHarness.Start(_path);
        RunToGym();

        // Level 12 is tier 1 (ascension levels 10, 20, 30...); prestige 3 was tier 3, so the crowns
        // of tiers 1 and 2 (25 + 50) come back.
        Assert.AreEqual(1, Save.CustomerTier.Value);
        Assert.AreEqual(75, Save.Crowns.Value);

        // A save of a later major version is not upgraded again.
        Save.ClientVersion = "2.0.0 (20000)";
        // A 2.x version must leave the 90 crowns untouched.
        Save.Crowns.Value = 90;
        Cloud.GetPlayerData().SaveToFile();
        GameHarness.Start(_path);
        RunToGym();
        Assert.AreEqual(90, Save.Crowns.Value);
    }

    [Test]
    public void AWrongPasswordFailsTheLoginWithTheServersError()
    {
        RegisterElsewhere("bob", "right");
        GameHarness.Start(_path);
        // The remembered user name is stored before the first frame, so the login panel opens with
        // "bob" filled in.
        PlayerPrefs.SetString(StartupAuthentication.KEY_USERNAME, "bob");
        Engine.Step(1f / 30f);
        var panel = StartupRoot("StartupAuthentication").Find("UserPasswordLoginPanel");
        GameHarness.RunUntil(() => panel.gameObject.activeSelf, 5f, "the login panel");
        Assert.AreEqual("bob", panel.Find("Username").GetComponent<InputField>().text);

        panel.Find("Password").GetComponent<InputField>().text = "wrong";
        panel.Find("LoginButton").GetComponent<Button>().onClick.Invoke();
        var dialogBox = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
        GameHarness.RunUntil(() => dialogBox.IsMessageShown.Value, 5f, "the error message");

        var texts = StartupRoot("DialogBox").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        // The dialog shows the login error title and the server's message. The assert message
        // lists every text shown, to help when it fails.
        Assert.Contains("ERROR LOGIN", texts);
        Assert.IsTrue(texts.Any(t => t.Contains("UNRECOGNISED")), string.Join(" | ", texts));
        Engine.Run(2f);
        // A failed login keeps the game in _Startup.
        Assert.AreEqual("_Startup", SceneManager.GetActiveScene().name);
    }

    [Test]
    public void AGuestRegistersInPlaceFromTheAccountWidget()
    {
        GameHarness.Start(_path);
        RunToGym();
        string guestId = Cloud.UserID;

        OpenWindow(WindowType.AccountLogin);
        Click("LoginOptionsButton");
        Type("DisplayNameLogin", "Alice");
        Type("UserNameRegister", "alice");
        Type("PasswordRegister", "secret");
        Click("RegisterButton");
        var dialogBox = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
        GameHarness.RunUntil(() => dialogBox.IsMessageShown.Value, 5f, "the registration message");

        Assert.Contains("REGISTRATION SUCCESS", ShownTexts());
        // The guest keeps the same user id, so registering upgrades the account in place. The new
        // user name is remembered.
        Assert.AreEqual(guestId, Cloud.UserID);
        Assert.AreEqual("alice", PlayerPrefs.GetString(StartupAuthentication.KEY_USERNAME));
    }

    [Test]
    public void LoggingInToAnotherAccountRestartsTheGameWithItAlone()
    {
        string bobId = RegisterElsewhere("bob", "right");
        GameHarness.Start(_path);
        RunToGym();
        // The tutorial pause is released so game time runs.
        ResumeTime();
        LevelUpTo(5);

        OpenWindow(WindowType.AccountLogin);
        Click("LoginOptionsButton");
        Type("UserNameLogin", "bob");
        Type("PasswordLogin", "right");
        Click("LoginButton");
        // Logging in to another account sends the game back to _Startup. Bob's game then starts at
        // level 1.
        GameHarness.RunUntil(() => SceneManager.GetActiveScene().name == "_Startup", 5f, "the startup scene");
        RunToGym();
        ResumeTime();
        Assert.AreEqual(bobId, Cloud.UserID);
        Assert.AreEqual(1, Save.Level.Value);

        // Past an autosave: the level 5 game of the first account must not land in bob's save.
        Engine.Run(40f);
        // Forty seconds pass an autosave, and no save file may exist for bob.
        Assert.IsFalse(File.Exists(Path.Combine(Application.persistentDataPath, bobId + "_save.json")));
    }

    [Test]
    public void AnIssueReportIsZippedAndUploaded()
    {
        GameHarness.Start(_path);
        RunToGym();

        OpenWindow(WindowType.IssueReporter);
        Type("EmailInputField", "player@example.com");
        Type("MessageInputField", "The door does not open");
        Click("SendButton");
        GameHarness.RunUntil(() => ShownTexts().Contains("Successfully send message!"), 5f, "the success message");

        // Single(IsZip) requires exactly one zip among the uploads. The zip must hold the player's
        // save and at least one log file.
        using (var report = ZipFile.OpenRead(UploadedFiles().Single(IsZip)))
        {
            var entries = report.Entries.Select(e => e.Name).ToArray();
            Assert.Contains(Cloud.UserID + "_save.json", entries);
            Assert.IsTrue(entries.Any(e => e.EndsWith(".log")));
        }
    }

    [Test]
    public void APulledReportIsSentOnTheNextStart()
    {
        GameHarness.Start(_path);
        RunToGym();
        // Once a report is pulled on the server, the next start must upload a zip.
        GameSparksServer.PullReport(Cloud.UserID);

        GameHarness.Start(_path);
        RunToGym();
        GameHarness.RunUntil(() => UploadedFiles().Any(IsZip), 5f, "the pulled report");
    }

    [Test]
    public void TheBackKeySavesAndQuitsOnceThePromptIsClosed()
    {
        GameHarness.Start(_path);
        RunToGym();
        LevelUpTo(2);

        // The first Escape shows the save prompt, and the second closes it. The game then quits
        // after one cloud upload.
        Input.PressKey(KeyCode.Escape);
        Engine.Run(1f);
        var prompt = GameObject.Find("SaveDialogOnBackButton").transform.Find("SavePrompt").gameObject;
        Assert.IsTrue(prompt.activeSelf);
        Input.PressKey(KeyCode.Escape);
        GameHarness.RunUntil(() => Engine.QuitRequested, 5f, "the quit");
        Assert.AreEqual(1, UploadedFiles().Length, "the cloud save");
    }

    [Test]
    public void TheBackKeyStillQuitsWhenTheServerRefusesTheSave()
    {
        GameHarness.Start(_path);
        RunToGym();
        LevelUpTo(2);
        // The server no longer knows the player: it answers the upload request without a URL.
        GameSparksServer.Reset();

        // With the server reset, the save is refused, yet the two Escape presses must still end in
        // a quit.
        Input.PressKey(KeyCode.Escape);
        Engine.Run(1f);
        Input.PressKey(KeyCode.Escape);
        GameHarness.RunUntil(() => Engine.QuitRequested, 5f, "the quit");
    }

    [Test]
    public void FromTheSetLevelOnEachLevelUpIsSavedToTheCloud()
    {
        GameHarness.Start(_path);
        RunToGym();
        LevelUpTo(9);
        Engine.Run(1f);
        // No upload happens while levelling up to 9.
        Assert.AreEqual(0, UploadedFiles().Length);

        LevelUpTo(10);
        // Reaching level 10 leads to exactly one upload.
        GameHarness.RunUntil(() => UploadedFiles().Length == 1, 5f, "the important save");
    }
}
