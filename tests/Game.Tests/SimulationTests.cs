/*
 * Boots the game on a per-test data folder and plays the gym through taps, button clicks and
 * frames, checking customers, staff, speed-up, pause and offline progress. After those come unit
 * tests of stamina, the offline agent, dice and stat levels, which need no running game. SetUp
 * picks the folder and resets the static GameSparks server state, which tests change through
 * Settings or ClockOffset; TearDown resets it again. LeaveAndReturnAfter saves on pause and
 * restarts the game on the same folder with the server clock moved forward, so the next boot loads
 * that save as if the player had been away.
 */
using System;
using System.Linq;
using AI;
using Cloud;
using GameSparks;
using NUnit.Framework;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The simulation: walk-ins, regulars and their commands, staff, speed-up and offline progress.
/// </summary>
public class SimulationTests
{
    /// <summary>
    /// The player folder for this test; it is kept across restarts so each return reloads the same
    /// local data.
    /// </summary>
    private string _path;

    [SetUp]
    public void SetUp()
    {
        _path = GameHarness.NewDataPath();
        // Clears server state left by an earlier test, such as a clock offset or a feature flag.
        GameSparksServer.Reset();
    }

    [TearDown]
    public void TearDown()
    {
        GameSparksServer.Reset();
    }

    /// <summary>
    /// Looks up a registered service of the running game; after a restart it returns the new game's
    /// instances.
    /// </summary>
    private static T Service<T>()
    {
        return Singleton<ServiceLocator>.Instance.GetService<T>();
    }

    private static SaveGameV1 Save
    {
        get { return Service<ICloudLoadSaveService>().GetPlayerData().SaveGame; }
    }

    /// <summary>
    /// The gym service, holding the equipment, furniture, reception and staff posts the tests tap
    /// and compare positions with.
    /// </summary>
    private static Gym Gym
    {
        get { return Service<Gym>(); }
    }

    /// <summary>
    /// Holds the walk-ins, regulars, retired regulars and the speed-up count.
    /// </summary>
    private static VisitDirector Visits
    {
        get { return Service<VisitDirector>(); }
    }

    /// <summary>
    /// A new player in the gym, with some coins and the build's quests (the tutorial, which pauses
    /// the game) off.
    /// </summary>
    private void EnterNewGym()
    {
        GameHarness.Start(_path);
        ToTheGym();
        // Set after the gym has loaded, so the save the new game created is the one that gets the
        // coins; hiring staff then takes its cost from these.
        Save.Coins.Value = 1000;
    }

    private static void ToTheGym()
    {
        // The same start as the gym tests' SetUp, reused after each restart.
        Engine.Step(1f / 30f);
        Service<ISettingsService>().Load<BuildSettings>().Quests = false;
        GameHarness.RunUntil(() => SceneManager.GetActiveScene().name == "_Gym", 30f, "the gym scene");
        Engine.Run(0.5f);
    }

    private static void Click(string path)
    {
        // Runs frames until an active, enabled, interactable button whose hierarchy path ends with
        // the given path exists, so a button that appears late is still found; it fails after 10
        // s. EndsWith lets callers pass a suffix such as "RetireButton".
        Button button = null;
        GameHarness.RunUntil(() => (button = Object.FindObjectsOfType<Button>()
            .FirstOrDefault(b => b.isActiveAndEnabled && b.interactable && PathOf(b.transform).EndsWith(path))) != null, 10f, path);
        button.onClick.Invoke();
        // 0.2 s lets the click take effect, such as a dialog opening, before the caller asserts.
        Engine.Run(0.2f);
    }

    private static string PathOf(Transform t)
    {
        // Joins names from the root down with slashes; a root object's path is its own name.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    private static void Tap(Vector3 worldPosition)
    {
        Input.Tap(Camera.main.WorldToScreenPoint(worldPosition));
        Engine.Run(0.2f);
    }

    private static void SelectRegular(RegularCustomer regular)
    {
        // Taps one unit above the regular's position, then checks that the selection service
        // picked this regular and no other.
        Tap(regular.Position + Vector3.up);
        Assert.AreSame(regular, Service<EntitySelection.IEntitySelectionService>().SelectedRegularCustomer);
    }

    /// <summary>
    /// Leaves the game (it saves on pause; a first-level gym is not saved), then comes back after
    /// the given time away.
    /// </summary>
    private void LeaveAndReturnAfter(double seconds)
    {
        // Level 1 becomes 2, and a higher level is kept as it is.
        Save.Level.Value = Math.Max(2, Save.Level.Value);
        // Pausing then resuming makes the game write its save into the data folder.
        Engine.SetApplicationPause(true);
        Engine.SetApplicationPause(false);
        // The save's server time at leaving is the base to which the time away is added.
        var leftAt = Save.ServerTime;

        GameHarness.Start(_path);
        // Set after Start but before any frame is stepped, so the server reports leftAt plus the
        // given seconds, e.g. 600 s later, and the boot counts that span as time away.
        GameSparksServer.ClockOffset = leftAt.AddSeconds(seconds) - DateTime.UtcNow;
        ToTheGym();
    }

    /// <summary>
    /// Hires a one-day contract of the given type with the given time left and a cost of 10, then
    /// runs 0.2 s so its staff view can appear.
    /// </summary>
    private static StaffContract Hire(StaffType type, double seconds)
    {
        var contract = new StaffContract
        {
            StaffType = type,
            Name = type + " Smith",
            Value = 10,
            Sex = CustomerSex.Female,
            ContractLength = ContractLength.OneDay,
            TimeLeft = new ReactiveProperty<double>(seconds),
            Cost = 10,
            StarLevel = 1,
            CharacterVisualData = CharacterVisualData.GenerateNewCharacterVisualData(false, CustomerSex.Female, true)
        };
        Service<IStaffService>().Hire(contract);
        Engine.Run(0.2f);
        return contract;
    }

    private static StaffMemberView ViewOf(StaffType type)
    {
        // The first view of that type; First throws when none is hired, which fails the test.
        return Service<IStaffService>().StaffMemberViews.First(v => v.Contract.StaffType == type);
    }

    private static bool IsAt(Vector3 position, Transform spot)
    {
        // Within 0.1 units, tested as a squared distance under 0.01.
        return (position - spot.position).sqrMagnitude < 0.01f;
    }

    // ---- Jobs ----

    [Test]
    public void ARegularTakesAUseCommandAGoToAndARetire()
    {
        EnterNewGym();
        var regular = Visits.RegularCustomers[0];
        // A strength machine, so the regular's strength task and strength XP both change.
        var bench = Gym.AllEquipmentViews.First(e => e.GymEquipment.CompetitionStat == StatName.Strength);
        var coins = Save.Coins.Value;

        SelectRegular(regular);
        Tap(bench.transform.position);
        // The tap queues exactly one Use command at once.
        Assert.AreEqual("Use", regular.Commands.Single().Name);
        // The use is over when the queue is empty and the regular holds no machine.
        GameHarness.RunUntil(() => regular.Commands.Count == 0 && regular.StateEquipmentUse.Target == null, 30f, "the use");

        // BenchPress costs 2 stamina (SettingsTests), so 8 is one finished use from a bar of 10.
        Assert.AreEqual(8, regular.Stamina.Value);
        Assert.AreEqual(2, regular.Tasks[0].Used.Value, "the strength task counts the stamina spent");
        Assert.Greater(regular.Stats.StrengthXP, 0);
        // The use pays exactly the machine's coin reward, since no walk-in has been waited for.
        Assert.AreEqual(coins + bench.GymEquipment.CoinRewardOnUse, Save.Coins.Value);

        var spot = new Vector3(4, 0, 3);
        // Tapping a floor spot while the regular is still selected orders a walk there.
        Tap(spot);
        Assert.AreEqual("GoTo", regular.Commands.Single().Name);
        GameHarness.RunUntil(() => regular.Commands.Count == 0, 20f, "the go-to");
        // 0.7 units of leeway for where the walk stops.
        Assert.Less(Vector3.Distance(regular.Position, spot), 0.7f);

        // Retiring asks for confirmation, and the regular leaves the list as soon as it is
        // accepted.
        Click("RetireButton");
        Click("ConfirmationDialogBox/View/Base/AcceptButton");
        Assert.IsFalse(Visits.RegularCustomers.Contains(regular));
        // The reference compares equal to null once the regular has walked out and been removed;
        // the retired list is then empty.
        GameHarness.RunUntil(() => regular == null, 30f, "the regular to leave");
        Assert.IsEmpty(Visits.RetiredRegularCustomers);
    }

    [Test]
    public void ANewOrderStopsOnlyTheWalkOfItsOwnRegular()
    {
        EnterNewGym();
        var first = Visits.RegularCustomers[0];
        // A second regular with stats of 100 and the first one's stamina type.
        var second = Visits.SpawnSpecificRegular("Second Regular", CustomerSex.Female,
            new RegularStats { Strength = 100, Speed = 100, Beauty = 100 }, null, first.Stamina.Type);
        Engine.Run(0.5f);
        var spot = new Vector3(4, 0, 3);

        // The second regular is sent to the spot first; then the first regular gets two walk
        // orders in a row.
        SelectRegular(second);
        Tap(spot);
        SelectRegular(first);
        Tap(new Vector3(0, 0, 3));
        // A new order replaces the first regular's lone walk; the second one walks on.
        Tap(new Vector3(0, 0, 2));
        // The second regular still has only its own GoTo after the first regular's order was
        // replaced.
        Assert.AreEqual("GoTo", second.Commands.Single().Name);
        GameHarness.RunUntil(() => second.Commands.Count == 0, 20f, "the second regular's go-to");
        Assert.Less(Vector3.Distance(second.Position, spot), 1f);
    }

    [Test]
    public void WalkInsArriveCheckInTrainPayRestServedByTheBaristaAndLeave()
    {
        EnterNewGym();
        // A barista hired for an hour serves the walk-in during its rest.
        Hire(StaffType.Barista, 3600);
        var coins = Save.Coins.Value;
        var experience = Save.Experience.Value;

        GameHarness.RunUntil(() => Visits.Customers.Count > 0, 40f, "a walk-in");
        var walkIn = Visits.Customers[0];
        // A walk-in arrives with a full stamina bar.
        var full = walkIn.Stamina.Value;
        Assert.AreEqual(walkIn.MaxStamina.Value, full);
        // Check-in is reached within 0.1 units of the reception's check-in spot.
        GameHarness.RunUntil(() => IsAt(walkIn.Position, Gym.Reception.CheckinPos), 20f, "the check-in");

        // A FurnitureView target means the walk-in has trained and moved on to rest on the sofa.
        GameHarness.RunUntil(() => walkIn.StateEquipmentUse.Target is FurnitureView, 60f, "a rest on the sofa");
        Assert.Less(walkIn.Stamina.Value, full, "the machine took stamina");
        Assert.Greater(Save.Coins.Value, coins);
        Assert.Greater(Save.Experience.Value, experience);

        var tired = walkIn.Stamina.Value;
        var rested = false;
        var restTime = 0f;
        // Each frame records whether stamina rose and keeps the largest rest countdown seen on the
        // furniture, which is the rest's starting length because the countdown only runs down.
        GameHarness.RunUntil(() =>
        {
            rested |= walkIn.Stamina.Value > tired;
            if (walkIn.StateEquipmentUse.Target is FurnitureView)
            {
                restTime = Mathf.Max(restTime, walkIn.StateEquipmentUse.UsageCountdown.Value);
            }
            return walkIn == null;
        }, 120f, "the walk-in to leave");
        Assert.IsTrue(rested, "the sofa gave stamina back");
        var sofa = Gym.AllFurnitureViews.First().Furniture.Usable.UseTime;
        // For a sofa use time T the expected rest is 0.9 T, within 0.1 s; e.g. a 10 s sofa rests 9
        // s.
        Assert.AreEqual(sofa * 0.9f, restTime, 0.1f, "the barista's drinks cut the rest by her 10 %");
        Assert.IsFalse(Visits.Customers.Contains(walkIn));
    }

    [Test]
    public void ASpeedUpEndsAUseAtOnceAndTheGameSpeedChangesAndPauses()
    {
        EnterNewGym();
        var regular = Visits.RegularCustomers[0];
        SelectRegular(regular);
        Tap(Gym.AllEquipmentViews.First(e => e.GymEquipment.CompetitionStat == StatName.Strength).transform.position);
        // The button shows during the use; more than 1 s must still be left so that ending the use
        // early can be seen.
        GameHarness.RunUntil(() => regular.SpeedUpButtonObject.activeInHierarchy, 20f, "the speed-up button");
        Assert.Greater(regular.StateEquipmentUse.UsageCountdown.Value, 1f);

        // Only the 0.2 s of the tap runs, so the assertions below show that the use ended at once.
        Tap(regular.SpeedUpButtonObject.transform.position);

        Assert.AreEqual(8, regular.Stamina.Value, "the use is over");
        Assert.AreEqual(1, Visits.TotalSpeedUps.Value);

        // Increase doubles the speed to 2 and pause sets it to 0; play restores the 2 from before
        // the pause, not 1, and decrease brings it back to 1.
        Click("TimeController/Base/IncreaseSpeedButton");
        Assert.AreEqual(2f, Time.timeScale);
        Click("TimeController/Base/PauseButton");
        Assert.AreEqual(0f, Time.timeScale);
        var position = regular.Position;
        // A walk order given while paused must not move the regular during 2 s of frames.
        Tap(new Vector3(4, 0, 3));
        Engine.Run(2f);
        Assert.AreEqual(position, regular.Position, "nothing moves while paused");
        Click("TimeController/Base/PlayButton");
        Assert.AreEqual(2f, Time.timeScale);
        Click("TimeController/Base/DecreaseSpeedButton");
        Assert.AreEqual(1f, Time.timeScale);
    }

    [Test]
    public void OnReturnContractsAndTheRegularsQueueAreBroughtForward()
    {
        EnterNewGym();
        // An hour-long contract, so 600 s away should leave 3000 s, within 10.
        Hire(StaffType.Receptionist, 3600);
        var regular = Visits.RegularCustomers[0];
        var name = regular.Name;
        SelectRegular(regular);
        // Only the 0.2 s of the tap runs before leaving, so this use is still queued when the game
        // saves.
        Tap(Gym.AllEquipmentViews.First().transform.position);
        var coins = Save.Coins.Value;

        LeaveAndReturnAfter(600);

        Assert.AreEqual(3000, Service<IStaffService>().GetContractFor(StaffType.Receptionist).TimeLeft.Value, 10);
        // The restart builds new regulars, so this one is found again by name.
        regular = Visits.RegularCustomers.Single(r => r.Name == name);
        Assert.IsEmpty(regular.Commands, "the queued use was done while away");
        Assert.AreEqual(2, regular.Tasks[0].Used.Value);
        Assert.AreEqual(8, regular.Stamina.Value);
        // GreaterOrEqual leaves room for other income earned during the 600 s away.
        Assert.GreaterOrEqual(Save.Coins.Value, coins + 10);
    }

    [Test]
    public void AWalkInSavedMidUseIsRestoredOrPaidOnReturn()
    {
        EnterNewGym();
        // A first 600 s away brings exactly one walk-in, which Single checks.
        LeaveAndReturnAfter(600);
        var walkIn = Visits.Customers.Single();
        // More than 2 s left means a 1 s absence returns with the use still running.
        GameHarness.RunUntil(() => walkIn.StateEquipmentUse.UsageCountdown.Value > 2f && walkIn.StateEquipmentUse.Target is GymEquipmentView, 30f, "a use");
        // Walk-ins are saved from a set level on; here from this gym's level.
        Service<ISettingsService>().Load<VisitDirectorSettings>().LevelNeededForPersistingCustomers = Save.Level.Value;
        var timeLeft = walkIn.StateEquipmentUse.UsageCountdown.Value;

        // 1 s away: the restored countdown should be about one second shorter, within 0.5.
        LeaveAndReturnAfter(1);

        walkIn = Visits.Customers.Single();
        // The new gym has one machine, which Single checks, and the restored walk-in holds that
        // same machine.
        var bench = Gym.AllEquipmentViews.Single();
        Assert.AreSame(bench, walkIn.StateEquipmentUse.Target);
        Assert.AreEqual(timeLeft - 1, walkIn.StateEquipmentUse.UsageCountdown.Value, 0.5f);
        // The next return expects exactly one more use reward than the current balance.
        var coins = Save.Coins.Value + bench.GymEquipment.CoinRewardOnUse;
        Service<ISettingsService>().Load<VisitDirectorSettings>().LevelNeededForPersistingCustomers = Save.Level.Value;

        LeaveAndReturnAfter(600);

        Assert.AreEqual(coins, Save.Coins.Value, "the use finished while away is paid");
    }

    [Test]
    public void AContractEndsOnReturnWhenTheTimeAwayIsLonger()
    {
        EnterNewGym();
        // A 300 s contract against 600 s away ends during the absence, so on return there is no
        // contract and no staff view.
        Hire(StaffType.Barista, 300);

        LeaveAndReturnAfter(600);

        Assert.IsNull(Service<IStaffService>().GetContractFor(StaffType.Barista));
        Assert.IsEmpty(Service<IStaffService>().StaffMemberViews);
    }

    [Test]
    public void HiredStaffTakeTheirPostsAndLeaveWhenTheirContractsRunOut()
    {
        EnterNewGym();
        var staff = Service<IStaffService>();
        var coins = Save.Coins.Value;
        // One 40 s contract is hired for each staff type.
        foreach (StaffType type in Enum.GetValues(typeof(StaffType)))
        {
            Hire(type, 40);
        }
        // 50 is the cost of 10 taken once for each type hired above.
        Assert.AreEqual(coins - 50, Save.Coins.Value);
        var barista = staff.GetContractFor(StaffType.Barista);
        // Extending adds a day to the barista's remaining 40 s, so the barista outlasts the
        // others.
        staff.ExtendContract(barista, ContractLength.OneDay);
        Assert.Greater(barista.TimeLeft.Value, TimeUtil.TimeFromContractLength(ContractLength.OneDay));

        // Each type has its own post; the masseuse stands at the bed's staff entry rather than its
        // staff position.
        GameHarness.RunUntil(() => IsAt(ViewOf(StaffType.Receptionist).Position, Gym.Reception.StaffPos)
            && IsAt(ViewOf(StaffType.Janitor).Position, Gym.JanitorBucket.StaffPos)
            && IsAt(ViewOf(StaffType.Masseuse).Position, Gym.MasseuseBed.StaffEntry)
            && IsAt(ViewOf(StaffType.Barista).Position, Gym.BaristaBar.StaffPos), 20f, "the staff at their posts");
        foreach (var view in staff.StaffMemberViews)
        {
            // Taps 1.8 units above each staff member's position; the entity panel must open and
            // stay open at the post.
            Tap(view.Position + Vector3.up * 1.8f);
            Assert.IsTrue(Service<IWindowService>().GetWindowStatus(WindowType.EntitySelect).Value, view.Contract.StaffType + "'s panel stays open at the post");
        }

        // Done once only the barista's contract is left and no dismissed view is still walking
        // out.
        GameHarness.RunUntil(() => staff.StaffContracts.Count == 1 && staff.DismissedStaffMemberViews.Count == 0, 60f, "the others to leave");
        Assert.AreEqual(StaffType.Barista, staff.StaffMemberViews.Single().Contract.StaffType);
    }

    [Test]
    public void TheReceptionistGreetsAndThePersonalTrainerFollowsItsRegular()
    {
        EnterNewGym();
        var regular = Visits.RegularCustomers[0];
        Hire(StaffType.Receptionist, 600);
        Hire(StaffType.PersonalTrainer, 600);
        // The trainer is assigned before any use, so it follows the regular to the machine.
        Service<IStaffService>().AssignTrainerTo(regular);
        var greeting = ViewOf(StaffType.Receptionist).GetComponentInChildren<Animator>();

        GameHarness.RunUntil(() => Visits.Customers.Count > 0, 30f, "a walk-in");
        // The receptionist's animator bool ReceptionStraddle turns on when a walk-in checks in.
        GameHarness.RunUntil(() => greeting.GetBool("ReceptionStraddle"), 20f, "the greeting at check-in");

        var bench = Gym.AllEquipmentViews.First(e => e.GymEquipment.CompetitionStat == StatName.Strength);
        SelectRegular(regular);
        Tap(bench.transform.position);
        var trainer = ViewOf(StaffType.PersonalTrainer);
        // Beside means within 2 units, tested as a squared distance under 4.
        GameHarness.RunUntil(() => regular.StateEquipmentUse.IsUsingEquipment
            && (trainer.Position - regular.Position).sqrMagnitude < 4f, 30f, "the trainer beside the training regular");
        GameHarness.RunUntil(() => regular.Commands.Count == 0, 20f, "the end of the use");
        // Hire gives the trainer StarLevel 1, which the test expects to add exactly 1 XP on top of
        // the machine's own.
        Assert.AreEqual(bench.GymEquipment.StrengthXpChangeOnUse + 1, regular.Stats.StrengthXP, "a one-star trainer adds 1 XP");
    }

    [Test]
    public void TheJanitorSweepsWhenThePlayerCleansTheGym()
    {
        // The dirtday feature is turned on before the game starts, so the boot reads it and the
        // gym offers the clean button.
        GameSparksServer.Settings.DefaultFeatures["dirtday"] = true;
        EnterNewGym();
        Hire(StaffType.Janitor, 600);
        var janitor = ViewOf(StaffType.Janitor);
        GameHarness.RunUntil(() => IsAt(janitor.Position, Gym.JanitorBucket.StaffPos), 20f, "the janitor at the bucket");

        Click("CleanGymButton");

        // A positive cleaning timer marks the order; the janitor then leaves the bucket with its
        // Broom child active.
        GameHarness.RunUntil(() => Service<IStaffService>().JanitorCleaningTimer.Value > 0, 5f, "the cleaning order");
        GameHarness.RunUntil(() => !IsAt(janitor.Position, Gym.JanitorBucket.StaffPos), 10f, "the janitor to go sweeping");
        Assert.IsTrue(janitor.transform.Find("Broom").gameObject.activeSelf);
    }

    [Test]
    public void ARegularSentToTheBedIsMassaged()
    {
        EnterNewGym();
        Hire(StaffType.Masseuse, 3600);
        // The view is cast to Masseuse so the test can read IsMassaging.
        var masseuse = (Masseuse)ViewOf(StaffType.Masseuse);
        var regular = Visits.RegularCustomers[0];

        SelectRegular(regular);
        // Tapping the bed while a regular is selected queues a Heal command.
        Tap(Gym.MasseuseBed.transform.position);
        Assert.AreEqual("Heal", regular.Commands.Single().Name);
        GameHarness.RunUntil(() => masseuse.IsMassaging, 30f, "the massage");
        // During the massage the regular stays within 0.1 units of the bed's customer entry.
        Assert.Less(Vector3.Distance(regular.Position, Gym.MasseuseBed.CustomerEntry.position), 0.1f);

        var settings = Service<ISettingsService>().Load<CustomerSettings>();
        // The wait allows the base injury recovery time plus 5 s.
        GameHarness.RunUntil(() => !masseuse.IsMassaging, settings.RegularInjuryRecoveryBaseDuration + 5f, "the end of the massage");
        Assert.IsEmpty(regular.Commands);
        Assert.IsEmpty(Gym.MasseuseBed.RegularQueue);
    }

    // ---- Rules under the jobs ----

    [Test]
    public void AWalkInsWaitingSpotIsFreeAgainOnceItLeavesForAMachine()
    {
        EnterNewGym();
        var desk = Gym.Reception;
        GameHarness.RunUntil(() => Visits.Customers.Count == 1, 40f, "a walk-in");
        var walkIn = Visits.Customers[0];
        // The walk-in waits at WaitingPos[1], beside the regular.
        GameHarness.RunUntil(() => IsAt(walkIn.Position, desk.WaitingPos[1]), 20f, "the walk-in waiting beside the regular");
        GameHarness.RunUntil(() => walkIn.StateEquipmentUse.IsUsingEquipment, 20f, "the walk-in on the machine");

        // A new object asking for a spot gets that same spot once the walk-in is on a machine.
        Assert.AreSame(desk.WaitingPos[1], desk.GetSpotToWait(new object()), "the next arrival gets the freed spot");

        // With the sofa held for the regular, the walk-in waits for it; its patience running out
        // to exactly zero ends the wait, and it leaves without a fault.
        Gym.AllFurnitureViews.First().Reserve(Visits.RegularCustomers[0]);
        var bubble = walkIn.ComicsBubble.GetComponent<ComicsBubble>().IsActive;
        GameHarness.RunUntil(() => bubble.Value == ComicsBubbleType.DissatisfactionNoFurniture, 60f, "the walk-in waiting for a sofa");
        // 1/30 equals one RunUntil frame step of 1/30 s.
        walkIn.EntityContainer.GetEntity<CustomerSatisfaction>().Satisfaction = 1f / 30f;
        var faults = 0;
        // Counts exceptions logged while the walk-in leaves; the handler is removed before the
        // assertion so it does not outlive the test.
        Application.LogCallback count = (message, trace, type) => faults += type == LogType.Exception ? 1 : 0;
        Application.logMessageReceived += count;
        GameHarness.RunUntil(() => walkIn == null, 30f, "the walk-in to leave");
        Application.logMessageReceived -= count;
        Assert.AreEqual(0, faults);
    }

    [Test]
    public void StaminaChangesByTierAndStaysWithinItsMaximum()
    {
        var max = new Stamina(10, StaminaType.Type2);
        var stamina = new Stamina(3, StaminaType.Type2);

        // The change's tier decides its effect: same tier applies the −2 as given, a lower tier
        // moves one step whatever its size (−4 gives −1), and a higher tier gives the full maximum
        // of 10.
        Assert.AreEqual(-2, stamina.CalculateModify(new Stamina(-2, StaminaType.Type2), max), "same tier: the full change");
        Assert.AreEqual(-1, stamina.CalculateModify(new Stamina(-4, StaminaType.Type1), max), "lower tier: one step");
        Assert.AreEqual(10, stamina.CalculateModify(new Stamina(1, StaminaType.Type3), max), "higher tier: the whole bar");

        // Modify clamps the value: 3 − 5 stops at 0, and 0 + 25 stops at the maximum of 10.
        stamina.Modify(-5, max);
        Assert.AreEqual(0, stamina.Value);
        stamina.Modify(25, max);
        Assert.AreEqual(10, stamina.Value);
    }

    [Test]
    public void AnOfflineAgentWalksToItsDestinationAndStaysPutOnceStopped()
    {
        var body = new Body();
        var agent = new OfflineAgent(body);
        // Stopped and without a destination, PassTime leaves the body at the origin.
        agent.IsStopped = true;
        agent.PassTime(1f);
        Assert.AreEqual(Vector3.zero, body.Position, "no destination yet");

        agent.SetDestination(new Vector3(10, 0, 0));
        agent.IsStopped = false;
        agent.PassTime(1f);
        // One second at 3 units a second moves the body 3 along x, well short of the target at 10.
        Assert.AreEqual(3f, body.Position.x, 1e-4f, "3 units a second");

        agent.IsStopped = true;
        agent.PassTime(1f);
        Assert.AreEqual(3f, body.Position.x, 1e-4f, "a stopped agent does not move");
    }

    [Test]
    public void DiceRollsStayWithinTheirNotation()
    {
        // In 20000 rolls each extreme of 2d20 comes up with a chance of 1 in 400 per roll, so
        // missing one is about e^-50 likely; 2d20 spans 2 to 40, and −21 shifts that to −19 to 19.
        var rolls = Enumerable.Range(0, 20000).Select(_ => DiceRoller.Roll("2d20")).ToList();
        Assert.AreEqual(2, rolls.Min());
        Assert.AreEqual(40, rolls.Max());

        var shifted = Enumerable.Range(0, 20000).Select(_ => DiceRoller.Roll("2d20-21")).ToList();
        Assert.AreEqual(-19, shifted.Min());
        Assert.AreEqual(19, shifted.Max());
    }

    [Test]
    public void ARegularStatLevelsUpWhenItsXpReachesTheTarget()
    {
        var stats = new RegularStats { Strength = 180 };
        // At Strength 180 the next point needs 11 XP.
        var target = stats.GetLevelTarget(StatName.Strength);
        Assert.AreEqual(11, target);

        // 10 XP stays below the target; 3 more makes 13, which is one level up with 13 − 11 = 2
        // left over.
        stats.AddXpTo(StatName.Strength, target - 1);
        Assert.AreEqual(180, stats.Strength);
        stats.AddXpTo(StatName.Strength, 3);
        Assert.AreEqual(181, stats.Strength);
        Assert.AreEqual(2, stats.StrengthLevel);
        Assert.AreEqual(2, stats.StrengthXP, "the surplus carries over");
    }

    /// <summary>
    /// A minimal IPhysical whose position the offline agent moves; its Transform is always null.
    /// </summary>
    private class Body : IPhysical
    {
        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }
        public Transform Transform { get { return null; } }
    }
}
