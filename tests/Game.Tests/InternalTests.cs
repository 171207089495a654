/*
 * Plays a player's gym up to a cloud save in a local GameSparks server folder, then boots the
 * admin tool's _Internal scene on a second player folder. The admin tool loads that upload by its
 * ID, and the test checks that the gym opens with the uploaded level and coins and still takes
 * orders. GameSparksServer.DataPath is static and shared by both boots, so TearDown clears it for
 * the tests that follow.
 */
using System;
using System.IO;
using System.Linq;
using Cloud;
using GameSparks;
using NUnit.Framework;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The admin tool, started as the host does with its _Internal scene.
/// </summary>
public class InternalTests
{
    [TearDown]
    public void TearDown()
    {
        GameSparksServer.DataPath = null;
    }

    private static ICloudLoadSaveService Cloud
    {
        get { return Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>(); }
    }

    /// <summary>
    /// Taps the screen point over a world position, then runs 0.2 s so the selection or order the
    /// tap makes takes effect.
    /// </summary>
    private static void Tap(Vector3 worldPosition)
    {
        Input.Tap(Camera.main.WorldToScreenPoint(worldPosition));
        Engine.Run(0.2f);
    }

    [Test]
    public void TheAdminLoadsAPlayersSaveUploadIntoTheGym()
    {
        string path = GameHarness.NewDataPath();
        // The server folder sits under the player's folder; the admin boot below gets its own
        // player folder but the same static server path.
        GameSparksServer.DataPath = Path.Combine(path, "server");
        GameHarness.Start(path);
        GameHarness.RunUntil(() => SceneManager.GetActiveScene().name == "_Gym", 30f, "the gym scene");
        Engine.Run(0.5f);
        var save = Cloud.GetPlayerData().SaveGame;
        save.Level.Value = 2;
        save.Coins.Value = 777;
        bool uploaded = false;
        // Take(1) ends the subscription after the first upload result.
        Cloud.PersistToServer().Take(1).Subscribe(_ => uploaded = true);
        GameHarness.RunUntil(() => uploaded, 10f, "the cloud save");
        // Single fails the test unless exactly one upload file exists; that file's name is the ID
        // the admin types in.
        string uploadId = Path.GetFileName(Directory.GetFiles(Path.Combine(GameSparksServer.DataPath, "uploads")).Single());

        GameHarness.Start(path + "-admin", Scenes.Internal);
        Engine.Step(1f / 30f);
        var load = Object.FindObjectsOfType<Button>().Single(b => b.name == "LoadSaveGameButton");
        // The load button starts disabled and becomes interactable once the admin login has
        // finished.
        Assert.IsFalse(load.interactable);
        GameHarness.RunUntil(() => load.interactable, 5f, "the admin login");
        Object.FindObjectsOfType<InputField>().Single(f => f.name == "SaveUploadIDInputField").text = uploadId;
        load.onClick.Invoke();
        GameHarness.RunUntil(() => SceneManager.GetActiveScene().name == "_Gym", 10f, "the gym scene");
        Engine.Run(0.5f);

        Assert.AreEqual(2, Cloud.GetPlayerData().SaveGame.Level.Value);
        Assert.AreEqual(777, Cloud.GetPlayerData().SaveGame.Coins.Value);
        // The gym plays on the admin tool's services: a regular takes the machine tapped for him.
        var regular = Singleton<ServiceLocator>.Instance.GetService<VisitDirector>().RegularCustomers[0];
        // Taps one unit above the regular's position to select him, then taps a machine to order
        // its use.
        Tap(regular.Position + Vector3.up);
        Tap(Singleton<ServiceLocator>.Instance.GetService<Gym>().AllEquipmentViews.First().transform.position);
        Assert.AreEqual("Use", regular.Commands.Single().Name);
    }
}
