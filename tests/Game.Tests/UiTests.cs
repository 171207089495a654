/*
 * Drives the gym's UI panels the way a player would, by clicking buttons and tapping the world,
 * then checks the save game and the services behind them. Each test starts the game on its own
 * data path, turns the build's quests off and waits for the "_Gym" scene before it touches
 * anything. Helpers turn "Root/child/path" strings into transforms, refuse to press hidden or
 * disabled buttons, and step the engine after each click or tap so the UI can react before the
 * asserts. Tests share state only through the ServiceLocator singleton and the player data it
 * hands out.
 */
using System.Collections.Generic;
using System.Linq;
using Cloud;
using NUnit.Framework;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The UI panels, driven from the gym scene: shop, gem shop, entity and staff panels, the regulars
/// drawer and panel, the regular shop, settings and the gym page.
/// </summary>
public class UiTests
{
    /// <summary>
    /// Data directory for this test's run. A test that calls StartGym twice reuses it, so the
    /// second start reads what the first one saved.
    /// </summary>
    private string _path;

    [SetUp]
    public void SetUp()
    {
        // A fresh path for each test, so no test sees another test's saved game.
        _path = GameHarness.NewDataPath();
    }

    /// <summary>
    /// Looks the service up on every call, so after a restart it returns the new instance rather
    /// than one from the earlier start.
    /// </summary>
    private static T Service<T>()
    {
        return Singleton<ServiceLocator>.Instance.GetService<T>();
    }

    private static SaveGameV1 Save
    {
        // Read anew on each access, so after a restart it refers to the new player data.
        get { return Service<ICloudLoadSaveService>().GetPlayerData().SaveGame; }
    }

    /// <summary>
    /// The gym, with the build's quests (the tutorial, which pauses the game and guides the taps)
    /// off.
    /// </summary>
    private void StartGym()
    {
        GameHarness.Start(_path);
        // One frame passes before the settings service is asked for, as in the SmokeTests SetUp
        // after it loads the startup scene.
        Engine.Step(1f / 30f);
        Service<ISettingsService>().Load<BuildSettings>().Quests = false;
        // Fails the test if the gym scene is not active within 30 seconds of game time.
        GameHarness.RunUntil(() => SceneManager.GetActiveScene().name == "_Gym", 30f, "the gym scene");
        // A further second of running lets the gym's UI settle before the test starts clicking.
        Engine.Run(1f);
    }

    private static Transform Root(string name)
    {
        // First throws when no root object has that name, so a wrong root fails the test at once
        // instead of returning null.
        return SceneManager.GetActiveScene().GetRootGameObjects().First(g => g.name == name).transform;
    }

    private static Transform Find(string path)
    {
        // Splits at the first slash. "Shop/View/Base/Title" gives the root "Shop" and the child
        // path "View/Base/Title". A path without a slash makes Substring(0, -1) throw, so every
        // path needs a root and at least one child.
        var slash = path.IndexOf('/');
        var found = Root(path.Substring(0, slash)).Find(path.Substring(slash + 1));
        // The path is the failure message, so a missing child names itself.
        Assert.IsNotNull(found, path);
        return found;
    }

    /// <summary>
    /// A player's tap on a button: only an active, interactable one answers. A frame passes after.
    /// </summary>
    private static void Click(string path)
    {
        Click(Find(path));
    }

    /// <summary>
    /// Overload for buttons found relative to a card, such as a purchase button inside a scrolled
    /// list.
    /// </summary>
    private static void Click(Transform button)
    {
        Assert.IsTrue(button.gameObject.activeInHierarchy, button.name + " is not shown");
        Assert.IsTrue(button.GetComponent<Button>().interactable, button.name + " is not interactable");
        // Invokes the listeners directly without a raycast. The two asserts above are what keep a
        // hidden or disabled button from answering.
        button.GetComponent<Button>().onClick.Invoke();
        // One frame so that windows opened or closed by the listener are updated before the next
        // assert.
        Engine.Step(1f / 30f);
    }

    private static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    private static IEnumerable<Transform> ActiveChildren(string path)
    {
        // Enumerating a Transform yields its direct children only. activeSelf ignores the parents,
        // so cards that are switched off themselves are left out.
        return Find(path).Cast<Transform>().Where(t => t.gameObject.activeSelf);
    }

    private static void TapWorld(Vector3 position)
    {
        // The world point is projected through the main camera, so the tap lands wherever that
        // point appears on screen.
        Input.Tap(Camera.main.WorldToScreenPoint(position));
        // 0.2 seconds so the selection can run and its panel can open.
        Engine.Run(0.2f);
    }

    // ---- Jobs ----

    [Test]
    public void TheShopListsEachSectionAndABoughtMachineIsPlacedAndPaid()
    {
        StartGym();
        // Enough coins that any coin price in the shop is affordable.
        Save.Coins.Value = 100000;
        var machines = Service<ISettingsService>().GetGymEquipment();

        Click("Shop/OpenButton");
        Assert.IsTrue(Find("Shop/View/Base").gameObject.activeSelf);
        var cards = ActiveChildren("Shop/View/Base/Scroller/ViewPort/Content").ToList();
        // Compares whole sequences, so the cards must match the settings' machines in count and in
        // order. The card index used for the purchase below depends on this.
        Assert.AreEqual(machines.Select(m => m.GetDisplayName()), cards.Select(c => c.Find("BasePanel/Name").GetComponent<Text>().text));
        Assert.AreEqual("EQUIPMENT", Text("Shop/View/Base/Title"));

        Click("Shop/View/Base/Tabs/Furniture/SectionButton");
        Assert.AreEqual("FURNITURE", Text("Shop/View/Base/Title"));
        Assert.AreEqual(Service<ISettingsService>().GetFurniture().Count, ActiveChildren("Shop/View/Base/Scroller/ViewPort/Content").Count());

        Click("Shop/View/Base/Tabs/Equipment/SectionButton");
        // The first machine already unlocked at the save's level that costs no gems. FindIndex
        // gives -1 when none matches, and GetChild(-1) would then throw.
        var index = machines.FindIndex(m => m.GetPurchasable().LevelUnlocked <= Save.Level.Value && m.GetPurchasable().GemsCost == 0);
        var entities = Service<IGymService>().AllEntities.Count;
        Click(Find("Shop/View/Base/Scroller/ViewPort/Content").GetChild(index).Find("BasePanel/PurchaseButton"));
        // Buying closes the shop and hands over to the entity placer window.
        Assert.IsFalse(Find("Shop/View/Base").gameObject.activeSelf, "the shop closes for the placement");
        Assert.IsTrue(Service<IWindowService>().GetWindowStatus(WindowType.EntityPlacer).Value);

        var coins = Save.Coins.Value;
        // The confirm button belongs to the placer that the purchase opened.
        Click(Object.FindObjectOfType<EntityPlacer>().GetConfirmWidgetButton().transform);
        // Half a second so the placement and the payment can go through before counting.
        Engine.Run(0.5f);
        Assert.AreEqual(entities + 1, Service<IGymService>().AllEntities.Count);
        // Only the coin price is subtracted; a machine chosen at zero gem cost leaves the gems
        // alone.
        Assert.AreEqual(coins - machines[index].GetPurchasable().CoinsCost, Save.Coins.Value);
    }

    [Test]
    public void EveryMachineShownInTheShopCountsAsSeenTheLastOneToo()
    {
        StartGym();
        // Raising the level to 2 unlocks a machine that has not been seen yet, which lights the
        // HUD dot.
        Save.Level.Value = 2;
        Assert.IsTrue(Find("Shop/OpenButton/Dot").gameObject.activeSelf, "the HUD's Shop button shows the new machine");
        Click("Shop/OpenButton");
        Assert.IsTrue(Find("Shop/View/Base/Tabs/Equipment/Dot").gameObject.activeSelf, "a machine new at level 2");

        // Closing the shop after it has shown the equipment section marks the new machine as seen.
        Click("Shop/View/Base/CloseButton");
        Assert.IsFalse(Find("Shop/OpenButton/Dot").gameObject.activeSelf, "gone once the machine was seen");
        Click("Shop/OpenButton");
        Assert.IsFalse(Find("Shop/View/Base/Tabs/Equipment/Dot").gameObject.activeSelf);
    }

    [Test]
    public void AGemChestIsRefusedWhileTheStoreAnswersUnpaidAndCreditedOncePaid()
    {
        StartGym();
        var gems = Save.Gems.Value;
        Click("GemShop/OpenButton");
        var card = Find("GemShop/View/Base/Items").GetChild(0);
        // The first chest card advertises 80 gems, the amount checked after the paid purchase.
        Assert.AreEqual("80", card.Find("BasePanel/Gained").GetComponent<Text>().text);

        Click(card.Find("BasePanel/PurchaseButton"));
        // Two seconds give the store time to answer. While it reports the purchase as unpaid, the
        // gems stay put.
        Engine.Run(2f);
        Assert.AreEqual(gems, Save.Gems.Value, "unpaid: no gems");

        // Called before the second press, so that this purchase is the one the store pays.
        GooglePlayStoreStandIn.PayNextPurchase();
        Click(card.Find("BasePanel/PurchaseButton"));
        // Waits up to ten seconds for any change in gems, then checks that exactly 80 were
        // credited.
        GameHarness.RunUntil(() => Save.Gems.Value != gems, 10f, "the gems");
        Assert.AreEqual(gems + 80, Save.Gems.Value);
    }

    [Test]
    public void ASelectedMachineShowsItsPanelAndAStaffContractIsExtendedAfterConfirming()
    {
        StartGym();
        Save.Coins.Value = 100000;
        // The bench from the new player's layout. The tap aims half a unit above its position so
        // the ray meets the model rather than the floor.
        var bench = Service<IGymService>().AllEquipmentViews.First(v => v.GymEquipment.Name == "BenchPress");
        TapWorld(bench.transform.position + Vector3.up * 0.5f);
        Assert.IsTrue(Find("EntitySelection/Equipment").gameObject.activeSelf);
        Assert.AreEqual("BENCHPRESS", Text("EntitySelection/Equipment/Name"));

        // A one-hour (3600 s) personal trainer contract. ExtensionCosts starts empty.
        var contract = new StaffContract
        {
            Name = "Sam", StaffType = StaffType.PersonalTrainer, ContractLength = ContractLength.OneDay,
            TimeLeft = new ReactiveProperty<double>(3600), StarLevel = 2,
            ExtensionCosts = new Dictionary<ContractLength, int>(),
            CharacterVisualData = CharacterVisualData.GenerateNewCharacterVisualData(false, CustomerSex.Male, true)
        };
        // Hiring spawns a view for the contract; one second of running lets it appear before it is
        // searched for.
        Service<IStaffService>().Hire(contract);
        Engine.Run(1f);
        var trainer = Object.FindObjectsOfType<StaffMemberView>().First(s => s.Contract == contract);
        TapWorld(trainer.transform.position + Vector3.up * 0.5f);
        Assert.IsTrue(Find("StaffSelection/Staff").gameObject.activeSelf);
        Assert.AreEqual("PERSONALTRAINER", Text("StaffSelection/Staff/Base/Position"));

        var coins = Save.Coins.Value;
        // Read after hiring. With the dictionary built empty, this lookup throws
        // KeyNotFoundException unless the hired contract has a OneDay entry by then.
        var price = contract.ExtensionCosts[ContractLength.OneDay];
        Click("StaffSelection/Staff/Base/ContractOpenButton");
        Click("StaffSelection/Staff/Base/Contract/Extend0");
        // The 5-second tolerance absorbs the time that runs off while frames pass.
        Assert.AreEqual(3600, contract.TimeLeft.Value, 5, "nothing happens before the confirmation");
        Click("StaffSelection/Staff/Base/Contract/Confirm0");
        // 86400 is one day in seconds, the OneDay extension.
        Assert.AreEqual(3600 + 86400, contract.TimeLeft.Value, 5);
        Assert.AreEqual(coins - price, Save.Coins.Value);

        // The trainer's own controls: the training style and the regular it trains.
        Click("StaffSelection/Staff/Base/StyleOpenButton");
        // The third style button, index 2, is expected to choose Harsh.
        Click("StaffSelection/Staff/Base/Style/Style2");
        Assert.AreEqual(TrainingStyle.Harsh, Service<IStaffService>().PersonalTrainerTrainingStyle);
        Click("StaffSelection/Staff/Base/AssignmentOpenButton");
        // The first entry in the assignment list is expected to stand for the first regular
        // customer.
        Click(Find("StaffSelection/Staff/Base/Assignment/Content").GetChild(0));
        Assert.AreEqual(Service<IVisitDirectorService>().RegularCustomers[0], Service<IStaffService>().GetAssigneeForTrainer());
    }

    [Test]
    public void ARegularPickedInTheDrawerShowsItsPanelAndIsSentHomeAfterConfirming()
    {
        StartGym();
        var regulars = Service<IVisitDirectorService>().RegularCustomers;
        // Regulars arrive as the game runs, so the test waits up to 60 seconds for one.
        GameHarness.RunUntil(() => regulars.Count > 0, 60f, "the first regular");
        var regular = regulars[0];

        Click("RegularsDrawer/View/RegularButton");
        Click(Find("RegularsDrawer/View/Drawer/Viewport/Content").GetChild(0).Find("Button"));
        // The panel shows itself through its CanvasGroup alpha: 1 when open, and 0 once the
        // regular is retired.
        Assert.AreEqual(1f, Find("RegularPanel/Panel").GetComponent<CanvasGroup>().alpha);
        Assert.AreEqual(regular.Name.ToUpper(), Text("RegularPanel/Panel/BaseInfo/Name"));
        Assert.AreEqual(regular.Stats.Strength.ToString(), Text("RegularPanel/Panel/Info/StrengthStat"));

        // A machine tapped while the regular is selected becomes its command; the running (first)
        // command cannot be cancelled.
        TapWorld(Service<IGymService>().AllEquipmentViews.First(v => v.GymEquipment.Name == "BenchPress").transform.position + Vector3.up * 0.5f);
        Assert.AreEqual(1, regular.Commands.Count);
        // The queued bench command is labelled with its duration, "5s".
        Assert.AreEqual("5s", Text("RegularPanel/Panel/Queue/Panel/Command0/Name"));
        Assert.IsFalse(Find("RegularPanel/Panel/Queue/Panel/Command0/CancelButton").GetComponent<Button>().interactable);

        Click("RegularPanel/Panel/Info/RetireButton");
        // Retiring asks for confirmation first. Only the dialog's Accept removes the regular.
        Click("ConfirmationDialogBox/View/Base/AcceptButton");
        Assert.IsFalse(regulars.Contains(regular));
        Assert.AreEqual(0f, Find("RegularPanel/Panel").GetComponent<CanvasGroup>().alpha);
    }

    [Test]
    public void ARegularsSlotInTheDrawerShowsADotWhileTheRegularIsIdle()
    {
        StartGym();
        var regulars = Service<IVisitDirectorService>().RegularCustomers;
        GameHarness.RunUntil(() => regulars.Count > 0, 60f, "the first regular");
        var regular = regulars[0];
        // The slot is taken before the drawer opens. Find does not require it to be active.
        var slot = Find("RegularsDrawer/View/Drawer/Viewport/Content").GetChild(0);

        Click("RegularsDrawer/View/RegularButton");
        Click(slot.Find("Button"));
        TapWorld(Service<IGymService>().AllEquipmentViews.First(v => v.GymEquipment.Name == "BenchPress").transform.position + Vector3.up * 0.5f);
        // No dot while the regular has a command.
        Assert.IsFalse(slot.Find("NotificationDot").gameObject.activeSelf, "busy");

        // The dot returns once the bench workout is over and the regular is idle again. It shows
        // both on the slot and on the drawer's button.
        GameHarness.RunUntil(() => regular.IsIdle(), 60f, "the workout");
        Assert.IsTrue(slot.Find("NotificationDot").gameObject.activeSelf, "idle");
        Assert.IsTrue(Find("RegularsDrawer/View/RegularButton/NotificationDot").gameObject.activeSelf);
    }

    [Test]
    public void ARegularIsHiredInTheRegularShopAndPaidOnce()
    {
        StartGym();
        Save.Coins.Value = 100000;
        var regulars = Service<IVisitDirectorService>().RegularCustomers;
        GameHarness.RunUntil(() => regulars.Count > 0, 60f, "the first regular");

        // Two hires in a row show that each click adds exactly one regular and that the shop can
        // be used again.
        for (var hire = 0; hire < 2; hire++)
        {
            var count = regulars.Count;
            var coins = Save.Coins.Value;
            Click("RegularsDrawer/View/Drawer/BuyMoreButton");
            // The first visible card whose button reads "HIRE". Cards already taken are passed
            // over because their button text differs.
            var card = ActiveChildren("RegularShop/View/Base/Scroller/Content").First(c => c.Find("BasePanel/HireButton/Text").GetComponent<Text>().text == "HIRE");
            var name = card.Find("BasePanel/DisplayName").GetComponent<Text>().text;
            Click(card.Find("BasePanel/HireButton"));
            Engine.Run(0.5f);
            Assert.AreEqual(count + 1, regulars.Count, "one regular per click");
            Assert.AreEqual(name, regulars.Last().Name);
            // Only a drop in coins is checked, not a set price.
            Assert.Less(Save.Coins.Value, coins);
        }
    }

    [Test]
    public void TheVolumesSetInTheSettingsAreFoundAfterARestart()
    {
        StartGym();
        Click("Settings/OpenButton");
        // Setting Slider.value raises onValueChanged, and the next assert expects the sound
        // service to see the change at once.
        Find("Settings/View/Base/BgmSlider").GetComponent<Slider>().value = 0.25f;
        Find("Settings/View/Base/SfxSlider").GetComponent<Slider>().value = 0.5f;
        Assert.AreEqual(0.25f, Service<ISoundService>().BgmVolume.Value);
        Click("Settings/View/Base/CloseButton");
        // Pausing the application is expected to save the volumes before the restart.
        Engine.SetApplicationPause(true);

        // The second start runs on the same _path, so it reads the saved settings.
        StartGym();
        Assert.AreEqual(0.25f, Service<ISoundService>().BgmVolume.Value);
        Assert.AreEqual(0.5f, Service<ISoundService>().SfxVolume.Value);
        Click("Settings/OpenButton");
        // The slider shows the saved value, not only the service.
        Assert.AreEqual(0.25f, Find("Settings/View/Base/BgmSlider").GetComponent<Slider>().value);
    }

    [Test]
    public void TheGymIsRenamedOnItsPage()
    {
        StartGym();
        Click("GymPage/OpenButton");
        Assert.IsTrue(Find("GymPage/View/Base").gameObject.activeSelf);
        // A new guest's gym is named "MY GYM".
        Assert.AreEqual("MY GYM", Text("GymPage/View/Base/GymName"), "a guest's new gym");
        // The same edit button starts editing and, pressed again, commits the input field's text
        // to the profile service.
        Click("GymPage/View/Base/EditButton");
        Find("GymPage/View/Base/GymNameInput").GetComponent<InputField>().text = "IRON TEMPLE";
        Click("GymPage/View/Base/EditButton");
        Assert.AreEqual("IRON TEMPLE", Service<IGymProfileService>().GymName.Value);
        Assert.AreEqual("IRON TEMPLE", Text("GymPage/View/Base/GymName"));
    }
}
