/*
 * Runs the game's gym scene and checks progression end to end by pressing its UI buttons, adding
 * experience and moving the server clock. Each test starts a new game through StartGym, with the
 * tutorial quests off unless asked. It finds widgets by hierarchy path, taps them through Click,
 * which then runs 0.2 s of frames, and reads the results from services or from the save. Tests
 * that span a restart keep one data path, pause the application so it saves, shift
 * GameSparksServer.ClockOffset and start again on the same folder.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Progression from the host's gym scene: the tutorial quest line and its focus, daily tasks, the
/// login campaign, rush hour, cleanliness, ascension and the headhunter.
/// </summary>
public class ProgressionTests
{
    private static T Service<T>()
    {
        return Singleton<ServiceLocator>.Instance.GetService<T>();
    }

    /// <summary>
    /// Reads through the cloud service on every access, so after a restart it gives the reloaded
    /// save game, not the one from before.
    /// </summary>
    private static SaveGameV1 Save
    {
        get { return Service<Cloud.ICloudLoadSaveService>().GetPlayerData().SaveGame; }
    }

    /// <summary>
    /// Some tests change GameSparksServer.ClockOffset and Settings.DefaultFeatures, so the server
    /// is reset after every test.
    /// </summary>
    [TearDown]
    public void TearDown()
    {
        GameSparks.GameSparksServer.Reset();
    }

    /// <summary>
    /// A new player in the gym. With the tutorial on, the first quest is left waiting on its Next
    /// button; without it, nothing is focused and time runs.
    /// </summary>
    private static void StartGym(bool tutorial = false, string dataPath = null)
    {
        // One frame lets the startup create its services before BuildSettings is loaded. The
        // Quests flag is set after that frame but before the gym scene is reached.
        GameHarness.Start(dataPath);
        Engine.Step(1f / 30f);
        Service<ISettingsService>().Load<BuildSettings>().Quests = tutorial;
        GameHarness.RunUntil(() => SceneManager.GetActiveScene().name == "_Gym", 30f, "the gym scene");
        // Half a second of frames after the scene switch lets the gym's widgets set themselves up
        // before a test looks for them.
        Engine.Run(0.5f);
    }

    /// <summary>
    /// The player leaves the game (it saves on pause) and comes back after the given time.
    /// </summary>
    private static void Restart(string dataPath, double hoursAway = 0, bool tutorial = false)
    {
        // Pausing saves the game, and one step lets that happen before the clock moves.
        // ClockOffset is added to, not replaced, so offsets add up within a test. For example,
        // Restart(path, 23) then Restart(path, 2) puts the server 25 hours later, which
        // DailyTasks_StartOverAfterADay relies on.
        Engine.SetApplicationPause(true);
        Engine.Step(1f / 30f);
        GameSparks.GameSparksServer.ClockOffset += System.TimeSpan.FromHours(hoursAway);
        StartGym(tutorial, dataPath);
    }

    /// <summary>
    /// The assert makes a wrong path fail with the path in its message, not with a
    /// NullReferenceException. The method still returns null if the object has no Button.
    /// </summary>
    private static Button ButtonAt(string path)
    {
        var go = GameObject.Find(path);
        Assert.IsNotNull(go, path + " not found");
        return go.GetComponent<Button>();
    }

    /// <summary>
    /// A player's tap: only a shown, enabled and interactable button reacts.
    /// </summary>
    private static void Click(Button button)
    {
        // onClick is invoked directly, bypassing the EventSystem, so this assert is the only check
        // that a real tap could reach the button. The 0.2 s afterwards lets the game react before
        // the test asserts.
        Assert.IsTrue(button.gameObject.activeInHierarchy && button.enabled && button.interactable, button.name + " is not clickable");
        button.onClick.Invoke();
        Engine.Run(0.2f);
    }

    /// <summary>
    /// The experience of the customers' work, enough for one level more.
    /// </summary>
    private static void GainLevel()
    {
        // Adds exactly the experience still missing. For example, with 100 needed and 30 held it
        // adds 70, which fills the bar. At the tier cap the level does not rise (see the last
        // test).
        var levels = Service<ILevelXPService>();
        levels.Add(levels.ExperienceNeeded - levels.Experience.Value);
        Engine.Run(0.2f);
    }

    [Test]
    public void QuestLine_FocusesEachStep_NextAdvances_AndPaysTheReward()
    {
        // With the tutorial on, the quest line focuses its first step and waits on Next.
        StartGym(tutorial: true);
        var quests = Service<Quests.IQuestService>();
        var completed = new System.Collections.Generic.List<string>();
        System.ObservableExtensions.Subscribe(quests.OnQuestCompleted(), completed.Add);
        // Base starts hidden and GameObject.Find skips inactive objects, so it is reached through
        // its active parent's transform.
        var focusBase = GameObject.Find("FocusService/FocusWidget").transform.Find("Base").gameObject;
        GameHarness.RunUntil(() => focusBase.activeSelf, 10f, "the focus widget");
        var storyText = GameObject.Find("FocusService/FocusWidget/Base/StoryButton/StoryText").GetComponent<Text>();
        StringAssert.StartsWith("Welcome to your gym", storyText.text);
        // While a step is focused the time scale is 0, so frames still run but game time stands
        // still.
        Assert.AreEqual(0f, Time.timeScale, "time pauses while focused");

        var next = ButtonAt("FocusService/FocusWidget/Base/StoryButton");
        GameHarness.RunUntil(() => next.enabled, 5f, "the Next button");
        // Coins are read before the tap, so the 500-coin reward of welcome-2-reward shows as a
        // difference.
        var coins = Service<ICoinsService>().Coins.Value;
        Click(next);
        Assert.IsTrue(quests.IsQuestCompleted("welcome-2-reward"));
        Assert.AreEqual(coins + 500, Service<ICoinsService>().Coins.Value);

        // The next step points at the rush button: the only button left to press.
        var rushButton = ButtonAt("RushHourWidget/Base/RushButton");
        GameHarness.RunUntil(() => GameObject.Find("FocusService/FocusWidget/Base/ArrowPositioner") != null, 5f, "the arrow");
        StringAssert.StartsWith("Here is a free charge", GameObject.Find("FocusService/FocusWidget/Base/DescriptionPositioner/Description").GetComponent<Text>().text);
        Assert.IsFalse(ButtonAt("TasksWidget/OpenButton").enabled);
        Assert.AreEqual(1, Service<RushHour.IRushHourService>().Charges.Value);
        Click(rushButton);

        Assert.IsTrue(quests.IsQuestCompleted("welcome-4-rushing"));
        // AreEquivalent ignores order but counts repeats, so an id announced twice fails the test.
        CollectionAssert.AreEquivalent(new[] { "welcome-2-reward", "welcome-3-rush", "welcome-4-rushing" }, completed,
            "each step that completes is announced once, under its own id");
        // After welcome-4-rushing the focus is gone, the tasks button works again and time runs.
        Assert.IsFalse(focusBase.activeSelf);
        Assert.IsTrue(ButtonAt("TasksWidget/OpenButton").enabled);
        Assert.Greater(Time.timeScale, 0f);
    }

    [Test]
    public void DailyTask_UnlocksAtItsLevel_CompletesAndIsClaimedInTheTasksWindow()
    {
        StartGym();
        var tasks = Service<Quests.IPlayerTasksService>();
        // Dailies stay locked until level 5.
        Assert.IsFalse(tasks.AreDailiesAvailable());
        while (Service<ILevelXPService>().Level.Value < 5)
        {
            GainLevel();
        }
        Assert.IsTrue(tasks.AreDailiesAvailable());
        Assert.IsFalse(tasks.IsTaskCompleted("LevelUp"));

        // Levelling from 5 to 6 completes the LevelUp task.
        GainLevel();
        Assert.IsTrue(tasks.IsTaskCompleted("LevelUp"));
        Click(ButtonAt("TasksWidget/OpenButton"));
        var rows = GameObject.Find("TasksWidget/Base/DailyQuests").transform;
        Assert.AreEqual(3, rows.childCount);
        var gems = Service<IGemsService>().Gems.Value;
        Click(rows.GetChild(2).Find("ClaimButton").GetComponent<Button>());

        Assert.AreEqual(gems + 1, Service<IGemsService>().Gems.Value, "the level 6 row of DailyQuestRewards pays 1 gem");
        Assert.IsTrue(tasks.IsRewardClaimFor("LevelUp"));
        // A claimed row can't be claimed again. Row 0 is not done, so it can't be claimed at all.
        Assert.IsFalse(rows.GetChild(2).Find("ClaimButton").GetComponent<Button>().interactable);
        Assert.IsFalse(rows.GetChild(0).Find("ClaimButton").GetComponent<Button>().interactable, "an open task cannot be claimed");
    }

    [Test]
    public void Campaign_TodaysRewardIsClaimedOnce()
    {
        StartGym();
        var campaign = Service<CampainRewards.ICampaignRewardsService>();
        // A new player starts on day 1, and the grid holds one cell per campaign day.
        Assert.AreEqual(1, campaign.GetCurrentDay());
        Click(ButtonAt("TasksWidget/OpenButton"));
        var grid = GameObject.Find("TasksWidget/Base/CampaignRewards/Grid").transform;
        Assert.AreEqual(21, grid.childCount);
        Assert.IsFalse(grid.GetChild(1).GetComponent<Button>().interactable, "tomorrow cannot be claimed");
        var coins = Service<ICoinsService>().Coins.Value;

        // Cell 0 is today's reward, and claiming it pays 100 coins.
        Click(grid.GetChild(0).GetComponent<Button>());

        Assert.AreEqual(coins + 100, Service<ICoinsService>().Coins.Value);
        Assert.AreEqual(CampainRewards.RewardState.Claimed, campaign.GetRewardStateForDay(1));
        Assert.IsFalse(grid.GetChild(0).GetComponent<Button>().interactable);
    }

    [Test]
    public void Ascension_SpendsCrownsToRaiseTheCustomerTier_AndIsRefusedWithout()
    {
        StartGym();
        var crowns = Service<ICrownsService>().Crowns;
        Click(ButtonAt("AscensionWidget/OpenButton"));
        var ascend = ButtonAt("AscensionWidget/Base/AscendButton");
        crowns.Value = 9;

        Click(ascend);
        Assert.AreEqual(0, Save.CustomerTier.Value);
        Assert.AreEqual(9, crowns.Value);

        // 12 − 10 = 2 crowns are left, and tier 1 allows 3 regulars.
        crowns.Value = 12;
        Click(ascend);
        Assert.AreEqual(1, Save.CustomerTier.Value);
        Assert.AreEqual(2, crowns.Value, "the first row of Ascension costs 10 crowns");
        Assert.AreEqual(3, Service<IAscensionService>().GetMaxRegulars());
    }

    [Test]
    public void RushHour_IsTriggered_RaisesTheCustomers_AndEnds()
    {
        StartGym();
        var rush = Service<RushHour.IRushHourService>();
        // The reactive property is kept, so later reads give its live value.
        var maxCustomers = Service<IVisitDirectorService>().MaxCustomers;
        var normal = maxCustomers.Value;
        Assert.AreEqual(0, rush.Charges.Value, "a new player's first charge comes after ChargeGenerationTime");
        // Five gems is exactly the price of a charge: after buying, gems and charges are both 0.
        Save.Gems.Value = 5;

        // With no charge the rush button opens a confirmation dialog instead of starting the rush.
        // Accepting it buys the charge and starts the rush.
        Click(ButtonAt("RushHourWidget/Base/RushButton"));
        Assert.IsFalse(rush.IsRushHour.Value, "without a charge the player is asked to buy one");
        Click(ButtonAt("ConfirmationDialogBox/View/Base/AcceptButton"));
        Assert.IsTrue(rush.IsRushHour.Value);
        Assert.AreEqual(0, Save.Gems.Value, "the charge costs ChargeGemCost gems");
        Assert.AreEqual(0, rush.Charges.Value);
        // During the rush the customer cap is six times the normal one.
        Assert.AreEqual(normal * 6, maxCustomers.Value, "RushHourSettings raises the customers by 600%");

        // After 601 seconds of game time the rush must have ended.
        Engine.Run(601f, 0.5f);
        Assert.IsFalse(rush.IsRushHour.Value);
        var level = Service<ILevelXPService>().Level.Value;
        Assert.AreEqual(Service<ISettingsService>().Load<VisitDirectorSettings>().LevelToMaxCustomersRush.xGet(level), maxCustomers.Value,
            "back to the level's own number");
        GainLevel();
        Assert.AreEqual(normal, maxCustomers.Value, "level 2 keeps the number of levels 1 to 4");
    }

    /// <summary>
    /// Opens the headhunter and hires the candidate of that type for a day: the card is turned over
    /// with a headhunt, then hired with coins.
    /// </summary>
    private static void HireFromHeadhunter(StaffType type)
    {
        Click(ButtonAt("HeadhunterWidget/OpenButton"));
        var cards = GameObject.Find("HeadhunterWidget/Base/ItemScroller/ItemContainer").transform;
        // Picks the first active card whose job title is the staff type upper-cased, e.g.
        // StaffType.Janitor becomes "JANITOR". The title is read even on a card whose front is
        // hidden. First throws if no card matches.
        var card = Enumerable.Range(0, cards.childCount).Select(i => cards.GetChild(i))
            .First(c => c.gameObject.activeSelf && c.Find("BasePanel/Front/JobTitle").GetComponent<Text>().text == type.ToString().ToUpper());
        // A card with a hidden front is face down. A headhunt turns it over, and one second of
        // frames lets the front show before Hire is pressed.
        if (!card.Find("BasePanel/Front").gameObject.activeSelf)
        {
            Click(card.Find("BasePanel/Back/HeadhuntButton").GetComponent<Button>());
            Engine.Run(1f);
        }
        // Hire opens the contract options, and DayButton chooses a one-day contract.
        Click(card.Find("BasePanel/Front/HireButton").GetComponent<Button>());
        Click(card.Find("BasePanel/Front/HireOptions/DayButton").GetComponent<Button>());
    }

    [Test]
    public void Headhunter_HiresStaff_WhoAppearsInTheGym()
    {
        StartGym();
        Save.Coins.Value = 1000;
        HireFromHeadhunter(StaffType.Janitor);

        var staff = Service<IStaffService>();
        var contract = staff.GetContractFor(StaffType.Janitor);
        Assert.IsNotNull(contract);
        Assert.AreEqual(ContractLength.OneDay, contract.ContractLength);
        Assert.Less(Save.Coins.Value, 1000);
        // The hired janitor counts as in the gym once a staff view carries this contract.
        GameHarness.RunUntil(() => staff.StaffMemberViews.Any(v => v.Contract == contract), 5f, "the janitor in the gym");
        var card = GameObject.Find("HeadhunterWidget/Base/ItemScroller/ItemContainer").transform.GetChild(0);
        // The hired card's button now reads DISMISS.
        Assert.AreEqual("DISMISS", card.Find("BasePanel/Front/HireButton/HireButtonText").GetComponent<Text>().text);

        // The tutorial turns every card face up: the janitor candidate is kept, the hired card is not.
        ScriptableObject.CreateInstance<Quests.ActionFlipHeadhunterItemsUp>().Execute(null);
        // After the flip action, run with a null argument, the saved unhired janitor must be a
        // different candidate from the one hired.
        Assert.AreNotEqual(contract.Name, staff.SavedUnhiredStaff[StaffType.Janitor].Name);
    }

    [Test]
    public void Cleanliness_Drops_AndAJanitorWithACleanRestoresIt()
    {
        // The dirtday feature is enabled before the start, so the game starts with it on.
        GameSparks.GameSparksServer.Settings.DefaultFeatures["dirtday"] = true;
        StartGym();
        var dirt = Service<RenneTro.IRenneTroService>();
        // 40 steps of 15 s make 600 s of play, which must take cleanliness to 0.6. The widget
        // shows it as the whole number "60".
        for (int i = 0; i < 40; i++)
        {
            Engine.Step(15f);
        }
        Assert.AreEqual(0.6f, dirt.GymCleanliness.Value, 0.001f, "1% every CleanlinessDeteriorationOnlinePerSec");
        Assert.AreEqual("60", GameObject.Find("RenneTroWidget/CleanlinessText").GetComponent<Text>().text);
        Assert.AreEqual(1, dirt.CleaningSupplies.Value);

        var clean = ButtonAt("RenneTroWidget/Base/CleanGymButton");
        Click(clean);
        Assert.AreEqual(0.6f, dirt.GymCleanliness.Value, 0.001f, "no janitor, no cleaning");

        Save.Coins.Value = 1000;
        HireFromHeadhunter(StaffType.Janitor);
        var stars = Service<IStaffService>().GetContractFor(StaffType.Janitor).StarLevel;
        Click(clean);

        // The restore depends on the janitor's stars and is capped at full. For example, 1 star
        // gives 0.6 + 0.25 + 0.15 = 1.0, and 2 stars give 1.15, which is capped to 1.
        Assert.AreEqual(Mathf.Min(1f, 0.6f + 0.25f + 0.15f * stars), dirt.GymCleanliness.Value, 0.02f);
        Assert.AreEqual(0, dirt.CleaningSupplies.Value);
        Assert.Greater(Service<IStaffService>().JanitorCleaningTimer.Value, 0f, "the janitor starts sweeping");
    }

    [Test]
    public void QuestLine_StepsRunInOrderOnce_AndStayDoneAfterARestart()
    {
        var dataPath = GameHarness.NewDataPath();
        // A fixed data path lets the restart reload this player's save.
        StartGym(tutorial: true, dataPath: dataPath);
        var quests = Service<Quests.IQuestService>();
        Assert.IsFalse(quests.IsQuestCompleted("welcome-2-reward"), "the reward waits for the Next button");
        var next = ButtonAt("FocusService/FocusWidget/Base/StoryButton");
        GameHarness.RunUntil(() => next.enabled, 5f, "the Next button");
        Click(next);
        GainLevel();
        var coins = Save.Coins.Value;

        Restart(dataPath, tutorial: true);
        Assert.IsTrue(Service<Quests.IQuestService>().IsQuestCompleted("welcome-2-reward"));
        Assert.AreEqual(coins, Save.Coins.Value);
        // After the restart the finished step is not focused again and time runs.
        Assert.IsFalse(GameObject.Find("FocusService/FocusWidget").transform.Find("Base").gameObject.activeSelf);
        Assert.Greater(Time.timeScale, 0f);
    }

    [Test]
    public void Campaign_PastDaysAreClaimedOrMissed_AndANewCycleStartsAfterDay21()
    {
        var dataPath = GameHarness.NewDataPath();
        StartGym(dataPath: dataPath);
        Click(ButtonAt("TasksWidget/OpenButton"));
        Click(GameObject.Find("TasksWidget/Base/CampaignRewards/Grid").transform.GetChild(0).GetComponent<Button>());
        GainLevel();

        // The campaign counts days on the device clock, which the save keeps as the start date.
        Save.CampaignServiceState.CampaignStart -= System.TimeSpan.FromDays(2);
        // Moving both the saved campaign start and the server clock by two days keeps them in
        // step. The campaign is then on day 3: day 1 was claimed, day 2 was missed, day 3 is open
        // and day 4 is still to come.
        Restart(dataPath, 48);
        var campaign = Service<CampainRewards.ICampaignRewardsService>();
        Assert.AreEqual(3, campaign.GetCurrentDay());
        Assert.AreEqual(CampainRewards.RewardState.Claimed, campaign.GetRewardStateForDay(1));
        Assert.AreEqual(CampainRewards.RewardState.Missed, campaign.GetRewardStateForDay(2));
        Assert.AreEqual(CampainRewards.RewardState.Unclaimed, campaign.GetRewardStateForDay(3));
        Assert.AreEqual(CampainRewards.RewardState.Future, campaign.GetRewardStateForDay(4));

        // Nineteen more days make 21 days since the start, so the campaign starts a new cycle at
        // day 1, and day 1 can be claimed again.
        Save.CampaignServiceState.CampaignStart -= System.TimeSpan.FromDays(19);
        Restart(dataPath, 19 * 24);
        campaign = Service<CampainRewards.ICampaignRewardsService>();
        Assert.AreEqual(1, campaign.GetCurrentDay());
        Assert.AreEqual(CampainRewards.RewardState.Unclaimed, campaign.GetRewardStateForDay(1), "a new cycle can be claimed again");
        Click(ButtonAt("TasksWidget/OpenButton"));
        Assert.IsTrue(GameObject.Find("TasksWidget/Base/CampaignRewards/Grid").transform.GetChild(0).GetComponent<Button>().interactable);
    }

    [Test]
    public void RushHour_ChargesComeBackWhileAway_UpToTheCap()
    {
        var dataPath = GameHarness.NewDataPath();
        StartGym(dataPath: dataPath);
        // The bought charge is spent on the rush, so the player leaves with 0 charges.
        Save.Gems.Value = 5;
        Click(ButtonAt("RushHourWidget/Base/RushButton"));
        Click(ButtonAt("ConfirmationDialogBox/View/Base/AcceptButton"));
        GainLevel();

        // After 9 hours away, with one charge every 4 hours, there are 2 charges (at 4 h and 8 h).
        // The third is 12 − 9 = 3 hours off, within 60 s.
        Restart(dataPath, 9);
        var rush = Service<RushHour.IRushHourService>();
        Assert.IsFalse(rush.IsRushHour.Value, "the rush ran out while away");
        Assert.AreEqual(2, rush.Charges.Value, "one charge every 4 hours");
        Assert.AreEqual(3 * 3600f, rush.TimeUntilChargeGeneration.Value, 60f);

        // 24 more hours would bring 6 charges, but the count stops at 3 and the timer shows FULL.
        Restart(dataPath, 24);
        Assert.AreEqual(3, Service<RushHour.IRushHourService>().Charges.Value, "MaxCharges");
        Assert.AreEqual("FULL", GameObject.Find("RushHourWidget/Timer").GetComponent<Text>().text);
    }

    [Test]
    public void DailyTasks_StartOverAfterADay()
    {
        var dataPath = GameHarness.NewDataPath();
        StartGym(dataPath: dataPath);
        // Five level-ups take a new level-1 player to level 6, which completes LevelUp.
        for (int level = 1; level < 6; level++)
        {
            GainLevel();
        }
        Click(ButtonAt("TasksWidget/OpenButton"));
        // This claims the LevelUp row (index 2).
        Click(GameObject.Find("TasksWidget/Base/DailyQuests").transform.GetChild(2).Find("ClaimButton").GetComponent<Button>());

        // 23 hours later the same day's claim still stands.
        Restart(dataPath, 23);
        var tasks = Service<Quests.IPlayerTasksService>();
        Assert.IsTrue(tasks.IsRewardClaimFor("LevelUp"));

        // With 2 more hours the total away is 25 hours, past a day. The tasks start over and the
        // countdown is back near a full 24 hours.
        Restart(dataPath, 2);
        tasks = Service<Quests.IPlayerTasksService>();
        Assert.IsFalse(tasks.IsTaskCompleted("LevelUp"));
        Assert.IsFalse(tasks.IsRewardClaimFor("LevelUp"));
        Assert.AreEqual(24 * 3600.0, tasks.DailyTasksResetCountdown.Value, 60.0);
    }

    [Test]
    public void Headhunter_AFreeContractFromTheCampaignPaysTheHire()
    {
        var dataPath = GameHarness.NewDataPath();
        StartGym(dataPath: dataPath);
        GainLevel();
        // Three days back makes today campaign day 4, whose cell is index 3.
        Save.CampaignServiceState.CampaignStart -= System.TimeSpan.FromDays(3);
        Restart(dataPath, 72);
        Click(ButtonAt("TasksWidget/OpenButton"));
        Click(GameObject.Find("TasksWidget/Base/CampaignRewards/Grid").transform.GetChild(3).GetComponent<Button>());
        var staff = Service<IStaffService>();
        Assert.AreEqual(1, staff.GetAwardedContracts(ContractLength.OneDay), "day 4 of CampaignRewards is a one-day contract");

        Save.Coins.Value = 1000;
        var headhuntCost = Service<ILevelXPService>().ExperienceNeeded;
        HireFromHeadhunter(StaffType.Receptionist);

        Assert.IsNotNull(staff.GetContractFor(StaffType.Receptionist));
        // The awarded one-day contract pays for the hire, so the count drops to 0 and coins pay
        // only the headhunt.
        Assert.AreEqual(0, staff.GetAwardedContracts(ContractLength.OneDay));
        Assert.AreEqual(1000 - headhuntCost, Save.Coins.Value, "only the headhunt is paid");
    }

    [Test]
    public void DailyEquipmentUse_CountsTheUsesOfTheChosenEquipment()
    {
        StartGym();
        while (Service<ILevelXPService>().Level.Value < 5)
        {
            GainLevel();
        }
        var regular = Service<IVisitDirectorService>().RegularCustomers[0];
        // Single fails unless the gym holds exactly one machine.
        var bench = Service<IGymService>().AllEquipmentViews.Single();
        // Tapping one unit above the regular's position selects the regular. The next tap sends
        // them to the bench, and an empty command list means the workout is over.
        Input.Tap(Camera.main.WorldToScreenPoint(regular.Position + Vector3.up));
        Engine.Run(0.2f);
        Input.Tap(Camera.main.WorldToScreenPoint(bench.transform.position));
        Engine.Run(0.2f);
        GameHarness.RunUntil(() => regular.Commands.Count == 0, 60f, "the regular's workout");

        Click(ButtonAt("TasksWidget/OpenButton"));
        var row = GameObject.Find("TasksWidget/Base/DailyQuests").transform.GetChild(0);
        // One use of the only machine shows as "1/5" on the first daily row.
        Assert.AreEqual("1/5", row.Find("ProgressText").GetComponent<Text>().text, "the only machine is the chosen one");
        StringAssert.Contains(bench.GymEquipment.Name, row.Find("Description").GetComponent<Text>().text);
    }

    [Test]
    public void Ascension_IsNeededToLevelPastTheTierCap_AndTheAscendButtonShakes()
    {
        StartGym();
        var levels = Service<ILevelXPService>();
        while (levels.Level.Value < 10)
        {
            GainLevel();
        }
        var shake = GameObject.Find("AscensionWidget/OpenButton").GetComponent<Animator>();
        // The shake flag is off while there is still room below the cap.
        Assert.IsFalse(shake.GetBool("Shake"));

        // Twice the needed experience can't pass level 10 at tier 0. The bar stays full, the level
        // stays 10 and the ascension button shakes.
        levels.Add(levels.ExperienceNeeded * 2);
        Assert.AreEqual(10, levels.Level.Value, "the first row of Ascension caps tier 0 at level 10");
        Assert.AreEqual(levels.ExperienceNeeded, levels.Experience.Value);
        Assert.IsTrue(shake.GetBool("Shake"));

        // Ten crowns pay for the ascension. The full bar then becomes level 11 with 0 experience.
        Service<ICrownsService>().Crowns.Value = 10;
        Click(ButtonAt("AscensionWidget/OpenButton"));
        Click(ButtonAt("AscensionWidget/Base/AscendButton"));
        Assert.AreEqual(11, levels.Level.Value, "a full bar turns into the next level");
        Assert.AreEqual(0, levels.Experience.Value);
    }
}
