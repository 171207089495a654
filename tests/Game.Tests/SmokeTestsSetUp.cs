using System;
using Cloud;
using NUnit.Framework;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What the editor's test runner gave the game's SmokeTests: an empty active scene holding the
/// startup services (the game's own StartupBootstrapper) and a new player's gym layout, as the
/// startup prepares them before it loads the gym. The build's quests are off: the tutorial would
/// pause the game before the two seconds pass.
/// </summary>
public partial class SmokeTests
{
    [SetUp]
    public void StartLikeTheTestRunner()
    {
        Engine.Reset();
        Singleton<ServiceLocator>.Instance.DestroyServices();
        Application.persistentDataPath = GameHarness.NewDataPath();
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Register();
        SceneManager.RegisterSceneBuilder("TestRunner", () => new GameObject("StartupBootstrapper").AddComponent<StartupBootstrapper>());
        SceneManager.LoadScene("TestRunner");
        Engine.Step(1f / 30f);
        Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<BuildSettings>().Quests = false;

        var saveGame = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>().GetPlayerData().SaveGame;
        RoomData.LoadLevel("NormalGym").ObserveOnMainThread().Subscribe(room => saveGame.LayoutData = room.Floors[0]);
        GameHarness.RunUntil(() => saveGame.LayoutData != null, 5f, "the new gym's layout");
    }
}
