/*
 * Drives the gym scene as the host builds it and checks the economy services against each other
 * and against the HUD. Each test begins with StartGym, which boots a fresh game on a new data
 * folder and turns quests off after one frame. It then runs frames until the _Gym scene is active.
 * Tests reach services through the ServiceLocator singleton, either calling them or writing the
 * save's reactive values directly, and read the HUD's Text components by their path under the HUD
 * object. GameHarness.Start clears the registered services and the save they hold, so no state
 * carries between tests.
 */
using System;
using Cloud;
using NUnit.Framework;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The gym scene as the host builds it: the economy services its bootstrapper registers and the
/// HUD that shows them.
/// </summary>
public class GymSceneTests
{
    /// <summary>
    /// Looks up a service by type in the ServiceLocator singleton; the services found are the ones
    /// the game booted in SetUp registered.
    /// </summary>
    private static T Service<T>()
    {
        return Singleton<ServiceLocator>.Instance.GetService<T>();
    }

    /// <summary>
    /// The live save of the current player; tests set its reactive values directly, and the HUD
    /// checks show the services and the HUD follow those writes.
    /// </summary>
    private static SaveGameV1 Save
    {
        get { return Service<ICloudLoadSaveService>().GetPlayerData().SaveGame; }
    }

    /// <summary>
    /// Reads the text of a UI Text found by its path below the HUD object, e.g. "Coins/Text";
    /// GameObject.Find returns null for a missing path, so a renamed HUD element fails the test
    /// with a null reference.
    /// </summary>
    private static string HudText(string path)
    {
        return GameObject.Find("HUD/" + path).GetComponent<Text>().text;
    }

    /// <summary>
    /// A new player's gym, with the build's quests (the tutorial, which pauses the game) off.
    /// </summary>
    [SetUp]
    public void StartGym()
    {
        // A fresh temporary data folder makes the player a new one, at level 1 with no experience.
        GameHarness.Start();
        // One 1/30 s frame lets the startup scene run before the settings service is read.
        Engine.Step(1f / 30f);
        // The BuildSettings asset is changed in place, and Load returns the same instance each
        // time (see SettingsTests), so the quests stay off for this run.
        Service<ISettingsService>().Load<BuildSettings>().Quests = false;
        // Waits up to 30 s of frames for the startup flow to load _Gym.
        GameHarness.RunUntil(() => SceneManager.GetActiveScene().name == "_Gym", 30f, "the gym scene");
        // Half a second more lets the gym scene settle before the test acts.
        Engine.Run(0.5f);
    }

    [Test]
    public void TheHudShowsTheCoinsAMachineEarns()
    {
        // The balance is read before waiting so any rise counts as income from a machine use.
        var coins = Service<ICoinsService>();
        long before = coins.Coins.Value;
        // Up to 120 s of frames, since a customer must arrive and finish a use before coins rise.
        GameHarness.RunUntil(() => coins.Coins.Value > before, 120f, "a customer to use a machine");
        // Compares against CurrencyFormatter so the check holds whatever number format the HUD
        // uses.
        Assert.AreEqual(CurrencyFormatter.CurrencyToString(coins.Coins.Value), HudText("Coins/Text"));
    }

    [Test]
    public void EarningEnoughXpRaisesTheLevelAndTheHudsLevel()
    {
        // A new player starts at level 1, which the HUD shows before any XP is added.
        var levelXP = Service<ILevelXPService>();
        Assert.AreEqual("1", HudText("XPLevel/Level"));

        // Coins earned in the gym count as XP: 100 reach level 2, the other 30 carry over.
        Service<ICoinsService>().Add(CoinsVerb.Earn, levelXP.ExperienceNeeded + 30);
        // No frame is stepped after Add, so the level-up and the carry-over happen inside the
        // call.
        Assert.AreEqual(2, levelXP.Level.Value);
        Assert.AreEqual(30, levelXP.Experience.Value);
        Assert.AreEqual("2", HudText("XPLevel/Level"));
        // Level 2 needs 300 XP (LevelXP[1] in SettingsTests), so the HUD shows 30 of 300.
        Assert.AreEqual("30/300", HudText("XPLevel/Experience"));
    }

    [Test]
    public void SpendingMoreCoinsThanThePlayerHasFailsAndLeavesTheBalance()
    {
        // 50 coins and no gems leave nothing to cover the 50 coins missing from the 100 price.
        Save.Coins.Value = 50;
        Save.Gems.Value = 0;
        bool bought = false;
        // The purchase neither runs its callback nor changes the balance.
        Service<IPurchaseService>().Purchase(100, 0, () => bought = true, "machine", "BenchPress");
        Assert.IsFalse(bought);
        Assert.AreEqual(50, Save.Coins.Value);
        // The expected HUD text for 50 coins includes a trailing space.
        Assert.AreEqual("50 ", HudText("Coins/Text"));
    }

    // ---- Rules under the jobs ----

    [Test]
    public void RewardedCoinsAddNoXp()
    {
        // Reward, unlike Earn in the level test, raises only the balance: experience stays 0 and
        // the level stays at the new player's 1.
        Service<ICoinsService>().Add(CoinsVerb.Reward, 500);
        Assert.AreEqual(500, Save.Coins.Value);
        Assert.AreEqual(0, Save.Experience.Value);
        Assert.AreEqual(1, Save.Level.Value);
    }

    [Test]
    public void MissingCoinsArePaidWithGemsOnceThePlayerAccepts()
    {
        Save.Coins.Value = 500;
        Save.Gems.Value = 3;
        bool bought = false;
        // 2100 needed with 500 held leaves 1600 missing, so the purchase waits on a confirmation
        // dialog instead of completing.
        Service<IPurchaseService>().Purchase(2100, 0, () => bought = true, "machine", "BenchPress", "shop");
        Assert.IsFalse(bought, "not before the player accepts");

        // Invokes the dialog's accept button found by its full path, as a tap would.
        GameObject.Find("ConfirmationDialogBox/View/Base/AcceptButton").GetComponent<Button>().onClick.Invoke();
        Assert.IsTrue(bought);
        Assert.AreEqual(0, Save.Coins.Value, "every coin the player had");
        Assert.AreEqual(1, Save.Gems.Value, "1600 missing coins cost 2 gems at 1000 coins a gem");
    }

    [Test]
    public void WithTooFewGemsThePopupOffersTheGemShopAndChargesNothing()
    {
        // With no coins all 2100 are missing, which at 1000 coins a gem needs 3 gems, more than
        // the 1 held.
        Save.Coins.Value = 0;
        Save.Gems.Value = 1;
        bool bought = false;
        // The purchase is accepted just as in the previous test, but here the gems fall short.
        Service<IPurchaseService>().Purchase(2100, 0, () => bought = true, "machine", "BenchPress", "shop");

        GameObject.Find("ConfirmationDialogBox/View/Base/AcceptButton").GetComponent<Button>().onClick.Invoke();
        Assert.IsFalse(bought);
        // Accepting opens the gem shop window instead of buying, and the gem balance is left as it
        // was.
        Assert.IsTrue(Service<IWindowService>().GetWindowStatus(WindowType.GemShop).Value);
        Assert.AreEqual(1, Save.Gems.Value);
    }

    [Test]
    public void AtTheTiersCapLevelXpStopsAtWhatTheLevelNeedsAndTheRestIsLost()
    {
        var levelXP = Service<ILevelXPService>();
        // Level 10 is written straight to the save; the test treats it as a tier's cap.
        Save.Level.Value = 10;
        bool lost = false;
        // Subscribed before Add, so an emission raised during Add sets the flag at once.
        levelXP.OnLostXPBecauseOfAscension().Subscribe(_ => lost = true);

        // 50 more than the level needs: the level stays 10, experience stops at exactly
        // ExperienceNeeded and the stream reports the 50 as lost.
        levelXP.Add(levelXP.ExperienceNeeded + 50);
        Assert.AreEqual(10, levelXP.Level.Value);
        Assert.AreEqual(levelXP.ExperienceNeeded, levelXP.Experience.Value);
        Assert.IsTrue(lost);
    }

    [Test]
    public void OpeningAnExclusiveWindowClosesTheOtherExclusiveOnesOnly()
    {
        var windows = Service<IWindowService>();
        // Settings is opened first; opening Headhunter later closes Shop but leaves Settings open.
        windows.OpenSpecificWindow(WindowType.Settings);
        windows.OpenSpecificWindow(WindowType.Shop);
        windows.OpenSpecificWindow(WindowType.Headhunter);
        Assert.IsFalse(windows.GetWindowStatus(WindowType.Shop).Value);
        Assert.IsTrue(windows.GetWindowStatus(WindowType.Headhunter).Value);
        Assert.IsTrue(windows.GetWindowStatus(WindowType.Settings).Value);
    }

    [Test]
    public void ADaysIncomeIsReportedOnceTheDayIsOver()
    {
        var statistics = Service<Statistics.IGymStatistics>();
        // The earning goes into today's income.
        Service<ICoinsService>().Add(CoinsVerb.Earn, 120);
        // Moving the save's server time a day ahead makes today the previous day, with no frame
        // stepped in between.
        Save.ServerTime = Save.ServerTime.AddDays(1);

        long previousDay, dayBefore;
        // The previous day reports the 120 earned; the day before that had no income, so it
        // reports 0.
        statistics.Get2DaysIncomeHistory(out previousDay, out dayBefore);
        Assert.AreEqual(120, previousDay);
        Assert.AreEqual(0, dayBefore);
    }
}
