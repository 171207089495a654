/*
 * Checks the gym world through its own input handling and services: the layout and its walls,
 * placing, moving, turning and selling machines, placing rooms, camera gestures, selection,
 * crowns, the floor switcher, the room editor's workspace and the photo studio. The helpers fake
 * touches and mouse input, then step the Engine at 30 frames a second so the game's per-frame code
 * reacts. Results are read back from CollisionService by world point. Cells are half a unit wide,
 * so a point such as (2.25, 0, 4.25) lies in the cell just up and right of the whole-number
 * position (2, 0, 4). A few rule tests call CollisionMatrix directly without starting the game.
 */
using System;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The gym world: the layout and its walls, placing, moving and selling objects, rooms, the camera,
/// selection, crowns, floors and the room editor's workspace.
/// </summary>
public class WorldTests
{
    /// <summary>
    /// Properties look up on every use, so after a restart in the same test they point at the new
    /// gym and services.
    /// </summary>
    private static ServiceLocator Services => Singleton<ServiceLocator>.Instance;
    private static Gym Gym => Services.GetService<Gym>();
    private static CollisionService Collisions => Services.GetService<CollisionService>();
    private static ICoinsService Coins => Services.GetService<ICoinsService>();

    // ---- driving helpers ----

    /// <summary>
    /// A new player's gym, with the build's quests (the tutorial, which pauses the game) off.
    /// </summary>
    private static void StartGym(string dataPath = null)
    {
        // With no path given, the choice of directory is left to GameHarness.Start.
        GameHarness.Start(dataPath);
        Engine.Step(1f / 30f);
        Services.GetService<ISettingsService>().Load<BuildSettings>().Quests = false;
        // The null checks are there because the gym service, or its entity list, may not exist yet
        // in the first frames after startup.
        GameHarness.RunUntil(() => Gym != null && Gym.AllEntities != null && Gym.AllEntities.Count > 0, 30f, "the gym");
        // Fifteen more frames, half a second, after the first entity appears before the test acts.
        Frames(15);
    }

    private static void Frames(int count)
    {
        // Each step is 1/30 s, so Frames(30) is one second of game time.
        for (int i = 0; i < count; i++)
        {
            Engine.Step(1f / 30f);
        }
    }

    private static Vector2 ScreenOf(Vector3 world)
    {
        // The Vector3 from WorldToScreenPoint is narrowed to Vector2, dropping the depth.
        return Camera.main.WorldToScreenPoint(world);
    }

    private static void Tap(Vector3 world)
    {
        Input.Tap(ScreenOf(world));
        Frames(3);
    }

    /// <summary>
    /// A finger put down on an object and slid a little past the spot it is to go to (objects move
    /// in whole steps, and only the steps reached count).
    /// </summary>
    private static void DragObject(Vector3 from, Vector3 to)
    {
        Vector3 delta = to - from;
        // Example: from (3, 0.5, 2) to (4, 0.5, 3) the delta is (1, 0, 1), so the finger is lifted
        // at (4.3, 0.5, 3.3). An axis that does not move gets no overshoot.
        Drag(from, to + new Vector3(Overshoot(delta.x), 0, Overshoot(delta.z)));
    }

    private static float Overshoot(float delta)
    {
        // Moves under 0.01 count as none; otherwise 0.3 in the direction of travel, less than one
        // whole step.
        return Mathf.Abs(delta) < 0.01f ? 0f : (delta > 0 ? 0.3f : -0.3f);
    }

    /// <summary>
    /// A finger put down on one spot, slid to another and lifted.
    /// </summary>
    private static void Drag(Vector3 from, Vector3 to)
    {
        // No frames pass between the touch calls. The six frames after lifting give the game time
        // to handle the whole gesture.
        Input.BeginTouch(0, ScreenOf(from));
        Input.MoveTouch(0, ScreenOf(to));
        Input.MoveTouch(0, ScreenOf(to));
        Input.EndTouch(0);
        Frames(6);
    }

    /// <summary>
    /// A finger held still on a spot for a while, then lifted.
    /// </summary>
    private static void Hold(Vector3 world, float seconds)
    {
        Input.BeginTouch(0, ScreenOf(world));
        // seconds × 30 frames, cut to an int. The 1.2-second hold used to pick up a machine is 36
        // frames.
        Frames((int)(seconds * 30));
        Input.EndTouch(0);
        Frames(3);
    }

    private static void Click(Button button)
    {
        Assert.IsTrue(button.gameObject.activeInHierarchy, button.name + " shown");
        Assert.IsTrue(button.interactable, button.name + " clickable");
        button.onClick.Invoke();
        Frames(3);
    }

    private static Button PlacerButton(string name)
    {
        // Inactive buttons are included so the search always finds them. Click still refuses one
        // that is hidden or disabled.
        return Object.FindObjectOfType<EntityPlacer>().GetComponentsInChildren<Button>(true).First(b => b.name == name);
    }

    private static Button RoomPlacerButton(string name)
    {
        return Object.FindObjectOfType<RoomPlacer>().GetComponentsInChildren<Button>(true).First(b => b.name == name);
    }

    private static T Template<T>(string name) where T : PhysicalEntity
    {
        // First throws when the settings have no entity of that type and name.
        return Services.GetService<ISettingsService>().GetAllPhysicalGameEntities().OfType<T>().First(e => e.Name == name);
    }

    private static EntityView PlacedAt(Vector3 cell)
    {
        // The entity view whose footprint covers the cell at that point. The asserts rely on null
        // for a free cell.
        return Collisions.GetEntityAt(cell);
    }

    /// <summary>
    /// Opens the shop and presses the buy button of the named item in the equipment section.
    /// </summary>
    private static void BuyInShop(string itemName)
    {
        var shop = Object.FindObjectOfType<ShopWidget.ShopViewPresenter>();
        // The OpenButton is searched under the shop view's parent, next to the view itself.
        Click(shop.transform.parent.GetComponentsInChildren<Button>(true).First(b => b.name == "OpenButton"));
        var item = Object.FindObjectsOfType<ShopWidget.ShopItemViewPresenter>()
            .First(i => i.gameObject.activeInHierarchy && i.ItemDisplayName.text == itemName);
        Click(item.GetComponentsInChildren<Button>(true).First(b => b.name == "PurchaseButton"));
    }

    private static void ReachLevel(int level)
    {
        var levelXP = Services.GetService<ILevelXPService>();
        // Each pass adds exactly what the next level needs, so the loop ends on the target level.
        while (levelXP.Level.Value < level)
        {
            levelXP.Add(levelXP.ExperienceNeeded);
        }
        // Two frames let listeners of the level change run.
        Frames(2);
    }

    // ---- jobs ----

    [Test]
    public void ANewGymIsBuiltFromItsLayoutAndWalled()
    {
        StartGym();

        // A new player's layout has 36 floor tiles in all.
        Assert.AreEqual(36, Gym.AllFloors.Count(), "entrance, corridor, gym and lounge tiles");
        Assert.IsNotNull(Gym.Reception);
        Assert.IsNotNull(Gym.MasseuseBed);
        Assert.IsNotNull(Gym.BaristaBar);
        Assert.IsNotNull(Gym.JanitorBucket);
        Assert.AreEqual("SpawnPoint", Gym.SpawnPoint.name);
        // The layout's bench stands at (2, 0, 4), so it covers the cell at (2.25, 0, 4.25).
        Assert.AreEqual("BenchPress", PlacedAt(new Vector3(2.25f, 0, 4.25f)).Entity.Name);

        // A wall runs just outside the gym's left edge; none stands inside it or in the entrance.
        Assert.IsNotNull(Collisions.GetWallAt(new Vector3(0.25f, 0, 3.25f)));
        // Inside the gym and in the entrance: no wall.
        Assert.IsNull(Collisions.GetWallAt(new Vector3(3.25f, 0, 2.25f)));
        Assert.IsNull(Collisions.GetWallAt(new Vector3(3.25f, 0, 0.25f)));
        Assert.Greater(Object.FindObjectsOfType<Wall>().Length, 40);
    }

    [Test]
    public void ASavedLayoutIsBuiltAgainOnTheNextStart()
    {
        string path = GameHarness.NewDataPath();
        // Both starts use the same path, so the second start loads this save.
        StartGym(path);
        Coins.Add(CoinsVerb.Reward, 1000, false);
        BuyInShop("BenchPress");
        // The placer for a new bench starts at (3, 0, 2); the drag carries it to (4, 0, 3).
        DragObject(new Vector3(3, 0.5f, 2), new Vector3(4, 0.5f, 3));
        Click(PlacerButton("ConfirmButton"));
        // Going to the background saves the game (a gym past level 1).
        ReachLevel(2);
        Engine.SetApplicationPause(true);

        StartGym(path);

        Assert.AreEqual("BenchPress", PlacedAt(new Vector3(4.25f, 0, 3.25f)).Entity.Name);
        // Two equipment views: the layout's bench and the one bought.
        Assert.AreEqual(2, Gym.AllEquipmentViews.Count());
        Assert.AreEqual(36, Gym.AllFloors.Count());
        Assert.IsNotNull(Collisions.GetWallAt(new Vector3(0.25f, 0, 3.25f)));
    }

    [Test]
    public void AMachineBoughtInTheShopIsDraggedConfirmedPaidAndStandsInTheGym()
    {
        StartGym();
        Coins.Add(CoinsVerb.Reward, 1000, false);
        long coins = Coins.Coins.Value;

        BuyInShop("BenchPress");
        var placer = Object.FindObjectOfType<EntityPlacer>();
        Assert.IsTrue(Services.GetService<IWindowService>().GetWindowStatus(WindowType.EntityPlacer).Value);

        // Onto the bench already standing there: refused.
        DragObject(placer.transform.position + Vector3.up * 0.5f, new Vector3(2, 0.5f, 4));
        Assert.AreEqual(new Vector3(2, 0, 4), placer.transform.position);
        Assert.IsFalse(PlacerButton("ConfirmButton").interactable);

        // On to free gym floor.
        DragObject(new Vector3(2, 0.5f, 4), new Vector3(4, 0.5f, 3));
        Assert.AreEqual(new Vector3(4, 0, 3), placer.transform.position);
        Click(PlacerButton("ConfirmButton"));

        // The bench costs 100 coins, charged only once placement is confirmed.
        Assert.AreEqual(coins - 100, Coins.Coins.Value, "the price is paid");
        Assert.AreEqual("BenchPress", PlacedAt(new Vector3(4.25f, 0, 3.25f)).Entity.Name);
        Assert.AreEqual(2, Gym.AllEquipmentViews.Count());
        // Confirming closes the placer window.
        Assert.IsFalse(Services.GetService<IWindowService>().GetWindowStatus(WindowType.EntityPlacer).Value);
    }

    [Test]
    public void APlacedMachineIsPickedUpRotatedAndMoved()
    {
        StartGym();
        // Tests that pick up a placed machine first raise the level to 3.
        ReachLevel(3);
        var bench = PlacedAt(new Vector3(2.25f, 0, 4.25f));

        Hold(new Vector3(2, 0.5f, 4), 1.2f);
        Assert.IsTrue(Services.GetService<IWindowService>().GetWindowStatus(WindowType.EntityPlacer).Value, "picked up");
        // While the bench is carried, its cells no longer report it.
        Assert.IsNull(PlacedAt(new Vector3(2.25f, 0, 4.25f)), "its cells are free while it is carried");

        Click(PlacerButton("RotateRightButton"));
        DragObject(new Vector3(2, 0.5f, 4), new Vector3(3, 0.5f, 3));
        Click(PlacerButton("ConfirmButton"));

        Assert.AreEqual(new Vector3(3, 0, 3), bench.transform.position);
        // One RotateRightButton press gives a yaw of 90 degrees.
        Assert.AreEqual(90f, bench.transform.eulerAngles.y, 0.01f);
        Assert.AreSame(bench, PlacedAt(new Vector3(3.25f, 0, 3.25f)));
        Assert.IsNull(PlacedAt(new Vector3(2.25f, 0, 4.25f)));
        // While the machine is carried, its visual is handled apart from the entity. After
        // confirming, it must be a child of the entity again.
        Assert.AreSame(bench.VisualGameObject.transform.parent, bench.transform, "the visual is back on its entity");
    }

    [Test]
    public void APickedUpMachineIsSoldForAQuarterOfItsPrice()
    {
        StartGym();
        ReachLevel(3);
        long coins = Coins.Coins.Value;
        // The player looked at a regular in the tournament window and closed it.
        GameHarness.RunUntil(() => Services.GetService<IVisitDirectorService>().RegularCustomers.Count > 0
            && Services.GetService<ICompetitionsService>().GetCompetitions().Count > 0, 30f, "a regular and the competitions");
        var window = Object.FindObjectOfType<TournamentWindow.TournamentWindowViewPresenter>().transform;
        Click(GameObject.Find("TournamentWindow/TournamentButton").GetComponent<Button>());
        Click(window.Find("Base/Regulars/Content").GetChild(0).Find("Base").GetComponent<Button>());
        Click(window.Find("Base/CloseButton").GetComponent<Button>());

        Hold(new Vector3(2, 0.5f, 4), 1.2f);
        Click(PlacerButton("DeleteButton"));
        var dialog = Object.FindObjectOfType<ConfirmationDialogBoxViewPresenter>();
        Click(dialog.GetComponentsInChildren<Button>().First(b => b.name == "AcceptButton"));

        // 25 coins, a quarter of the bench's price of 100 seen above.
        Assert.AreEqual(coins + 25, Coins.Coins.Value);
        // The layout's bench was the only machine, so none remains.
        Assert.AreEqual(0, Gym.AllEquipmentViews.Count());
        Assert.IsNull(PlacedAt(new Vector3(2.25f, 0, 4.25f)));
    }

    [Test]
    public void ARoomFromTheShopIsDraggedAgainstTheGymAndBuilt()
    {
        StartGym();
        Coins.Add(CoinsVerb.Reward, 1000, false);
        long coins = Coins.Coins.Value;
        var room = Services.GetService<ISettingsService>().GetRooms().First(r => r.Name == "SmallGym");

        // Room placement starts from the shop model directly, not through its buttons.
        new ShopWidget.ShopWidgetModel().PlaceRoom(room);
        Frames(2);
        var placer = Object.FindObjectOfType<RoomPlacer>();
        // The room preview starts over existing floor, where it may not be confirmed.
        Assert.IsFalse(RoomPlacerButton("ConfirmButton").interactable, "over the gym's own floor");

        // Its corner tile from the middle of the view to just above the gym's top row.
        DragObject(placer.transform.position, new Vector3(1, 0, 6));
        // The room's corner lands at (1, 0, 6), just above the gym's top row.
        Assert.AreEqual(new Vector3(1, 0, 6), placer.transform.position);
        Click(RoomPlacerButton("ConfirmButton"));

        // SmallGym costs 200 coins.
        Assert.AreEqual(coins - 200, Coins.Coins.Value);
        // 36 + 4: the room adds four floor tiles.
        Assert.AreEqual(40, Gym.AllFloors.Count());
        Assert.AreEqual(FloorType.Gym, ((Floor)Collisions.GetFloorAt(new Vector3(2.25f, 0, 7.25f), false).Entity).FloorType);
        Assert.IsNotNull(Collisions.GetWallAt(new Vector3(1.25f, 0, 7.75f)), "the new room is walled");
        // Where the new room meets the gym, the wall between them is gone.
        Assert.IsNull(Collisions.GetWallAt(new Vector3(1.25f, 0, 5.75f)), "no wall between the gym and the room");
    }

    [Test]
    public void TheCameraIsDraggedZoomedAndTurned()
    {
        StartGym();
        // The camera's parent carries its position and yaw, so the gestures are measured on the
        // parent.
        var holder = Camera.main.transform.parent;
        Vector3 start = holder.position;

        // Over empty floor the drag moves the view, keeping the grabbed point under the finger.
        Drag(new Vector3(3, 0, 3), new Vector3(4, 0, 3));
        // Dragging from x = 3 to x = 4 moves the view 1 unit the other way, so the grabbed point
        // stays under the finger.
        Assert.AreEqual(start.x - 1, holder.position.x, 0.05f);
        Assert.AreEqual(start.z, holder.position.z, 0.05f);

        // Two fingers spreading apart zoom in, down to the closest size.
        float size = Camera.main.orthographicSize;
        Assert.LessOrEqual(size, Services.GetService<ISettingsService>().Load<InputSettings>().MaxViewSize, "the camera starts within the zoom range");
        Vector2 centre = new Vector2(960, 540);
        // Two fingers 100 px apart around (960, 540) start the pinch.
        Input.SetTouches(Touch(0, centre + new Vector2(-50, 0), TouchPhase.Began), Touch(1, centre + new Vector2(50, 0), TouchPhase.Began));
        Frames(1);
        // They spread to 800 px apart in one frame.
        Input.SetTouches(Touch(0, centre + new Vector2(-400, 0), TouchPhase.Moved), Touch(1, centre + new Vector2(400, 0), TouchPhase.Moved));
        Frames(1);
        // Setting no touches lifts both fingers.
        Input.SetTouches();
        // Twenty frames let any easing of the zoom finish.
        Frames(20);
        Assert.Less(Camera.main.orthographicSize, size);
        // The orthographic size may not go below 3.
        Assert.GreaterOrEqual(Camera.main.orthographicSize, 3f);

        // A twist turns the view and, released, snaps to the next quarter turn.
        Input.SetTouches(Touch(0, centre + new Vector2(-200, 0), TouchPhase.Began), Touch(1, centre + new Vector2(200, 0), TouchPhase.Began));
        Frames(1);
        Input.SetTouches(Touch(0, centre + new Vector2(-140, -140), TouchPhase.Moved), Touch(1, centre + new Vector2(140, 140), TouchPhase.Moved));
        Frames(1);
        Input.SetTouches(Touch(0, centre + new Vector2(-10, -200), TouchPhase.Moved), Touch(1, centre + new Vector2(10, 200), TouchPhase.Moved));
        Frames(1);
        Input.SetTouches();
        // Thirty frames, one second, for the snap to finish.
        Frames(30);
        Assert.AreEqual(90f, holder.eulerAngles.y, 0.5f, "snapped to the quarter turn");
    }

    [Test]
    public void TappingAMachineSelectsItAndOpensItsPanel()
    {
        StartGym();

        // Half a unit above the bench's position, so the tap meets the machine.
        Tap(new Vector3(2, 0.5f, 4));

        var selection = Services.GetService<EntitySelection.IEntitySelectionService>();
        Assert.AreEqual("BenchPress", selection.SelectedEntityView.EntityView.Entity.Name);
        Assert.IsTrue(Services.GetService<IWindowService>().GetWindowStatus(WindowType.EntitySelect).Value);
    }

    [Test]
    public void CrownsGatheredByADecorationAreCollectedWithATap()
    {
        StartGym();
        var plant = Gym.AllDecorations.First(d => d.Decoration.Name == "Plant");
        var settings = Services.GetService<ISettingsService>().Load<DecorationsSettings>();

        // Runs one second past the interval between crown shows so that a show has surely
        // happened.
        Engine.Run(settings.SecondsBetweenCrownsShows + 1f, 0.25f);
        int gathered = plant.CrownsToCollect.Value;
        // Whole gathering intervals within one show interval, times the plant's bonus. For
        // example, with shows every 10 s, gathering every 3 s and bonus 2: (int)(10/3) = 3, so 6
        // crowns.
        Assert.AreEqual((int)(settings.SecondsBetweenCrownsShows / settings.SecondsBetweenCrownsGathering) * plant.Decoration.Bonus, gathered);
        var crowns = plant.transform.Find("Crowns");
        Assert.IsTrue(crowns.gameObject.activeSelf, "the crowns show");

        int before = Services.GetService<ICrownsService>().Crowns.Value;
        // The crowns object itself is tapped at its world position.
        Tap(crowns.position);

        Assert.AreEqual(before + gathered, Services.GetService<ICrownsService>().Crowns.Value);
        // Collecting empties the plant's counter and hides the crowns.
        Assert.AreEqual(0, plant.CrownsToCollect.Value);
        Assert.IsFalse(crowns.gameObject.activeSelf);
    }

    [Test]
    public void TheFloorSwitcherTogglesTheShownFloor()
    {
        StartGym();
        var floors = Services.GetService<IFloorService>();
        var switcher = Object.FindObjectOfType<FloorSwitcherWidget>();

        // A fresh PointerEventData on the current EventSystem is enough to trigger the switch.
        switcher.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.IsTrue(floors.IsSecondFloor);
        Assert.AreEqual(1, floors.FloorChanged.Value);
        // The second floor is index 1 and sits 3 units above the ground.
        Assert.AreEqual(new Vector3(0, 3, 0), floors.GetCurrentFloorPosition());

        switcher.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.IsFalse(floors.IsSecondFloor);
        // After switching back, the ground-floor reception is in the current floor's layer.
        Assert.IsTrue(floors.IsInCurrentFloorLayer(Gym.Reception.gameObject));
    }

    [Test]
    public void TheRoomEditorWorkspaceAddsAndRemovesEntitiesThroughItsEvents()
    {
        StartGym();
        var workspace = new GameObject("Workspace");
        // WorkspaceEntities goes on the same object as the Workspace.
        workspace.AddComponent<RoomEditor.WorkspaceEntities>();
        var editor = workspace.AddComponent<RoomEditor.Workspace>();
        // The input receiver is pointed at the editor so that clicks that hit no object go to it.
        Services.GetService<IInputReceiver>().SwitchModules(new InputReceiverSettings { ClickableNonObjects = new System.Collections.Generic.List<IClickable> { editor } });
        Frames(2);

        // A plant chosen in the editor's list and clicked onto the corridor.
        editor.OnEntitySelected(Template<Decoration>("Plant"));
        // The pointer is first placed over the corridor cell at (6, 0, 1), and two frames pass so
        // the editor sees where it is before the tap.
        Input.SetMousePosition(ScreenOf(new Vector3(6, 0, 1)));
        Frames(2);
        Input.Tap(ScreenOf(new Vector3(6, 0, 1)));
        Frames(3);
        Assert.AreEqual("Plant", PlacedAt(new Vector3(6.25f, 0, 1.25f)).Entity.Name);
        // Two plants: the layout's own and the one just added.
        Assert.AreEqual(2, Gym.AllDecorations.Count(d => d.Decoration.Name == "Plant"));

        // With nothing chosen, a right click removes what the pointer is over: the plant, then
        // the corridor tile under it.
        editor.OnEntitySelected(null);
        Frames(2);
        // Mouse button 1 is the right button. Each press removes the topmost thing under the
        // pointer.
        Input.PressMouseButton(1);
        Frames(2);
        Assert.IsNull(PlacedAt(new Vector3(6.25f, 0, 1.25f)));
        Input.PressMouseButton(1);
        Frames(2);
        Assert.IsFalse(Collisions.IsFloorAt(new Vector3(6.25f, 0, 1.25f)));
        // 36 − 1: the corridor tile under the plant is gone.
        Assert.AreEqual(35, Gym.AllFloors.Count());
    }

    [Test]
    public void ThePhotoStudioMakesAPortraitAfterRendering()
    {
        StartGym();
        Sprite portrait = null;
        var look = CharacterVisualData.GenerateNewCharacterVisualData(true, CustomerSex.Female, false);

        Services.GetService<IPhotoStudioService>().GetSpriteFor(look, CustomerSex.Female, "Portrait test")
            .Subscribe(sprite => portrait = sprite);
        // The portrait arrives asynchronously. It must come within two seconds of game time.
        GameHarness.RunUntil(() => portrait != null, 2f, "the portrait");

        // The expected portrait size is 328 × 300 pixels.
        Assert.AreEqual(328, portrait.rect.width);
        Assert.AreEqual(300, portrait.rect.height);
    }

    // ---- rules ----

    [Test]
    public void TurningAFootprintGivesANewMatrixAndLeavesTheTemplatesOwn()
    {
        // Footprint offsets have no zero. ±1 are the half-unit cells on either side of the anchor,
        // and ±2 the cells beyond them.
        var treadmill = new CollisionMatrix
        {
            Matrix = new[] { new Vector2Int(1, 1), new Vector2Int(1, 2), new Vector2Int(-1, -2) }
        };

        // A 90-degree turn about up maps each (x, y) to (y, −x), so (1, 2) becomes (2, −1).
        var turned = treadmill.RotateCollisionMatrix(Quaternion.AngleAxis(90, Vector3.up));

        Assert.AreNotSame(treadmill, turned);
        // The template's own array is left as it was.
        CollectionAssert.AreEqual(new[] { new Vector2Int(1, 1), new Vector2Int(1, 2), new Vector2Int(-1, -2) }, treadmill.Matrix);
        CollectionAssert.AreEqual(new[] { new Vector2Int(1, -1), new Vector2Int(2, -1), new Vector2Int(-2, 1) }, turned.Matrix);
        CollectionAssert.AreEqual(
            new[] { new Vector3(1.25f, 0, 0.75f), new Vector3(1.75f, 0, 0.75f), new Vector3(0.25f, 0, 1.25f) },
            turned.GetWorldCollisionPoints(new Vector3(1, 0, 1)));
    }

    [Test]
    public void ALongMachineTurnedInThePlacerTakesTheTurnedCells()
    {
        StartGym();
        Coins.Add(CoinsVerb.Reward, 1000, false);

        BuyInShop("Treadmill");
        Click(PlacerButton("RotateRightButton"));
        // A drag along z only; the placer's start is the same (3, 0, 2) seen for the bench.
        DragObject(new Vector3(3, 0.5f, 2), new Vector3(3, 0.5f, 3));
        Click(PlacerButton("ConfirmButton"));

        var treadmill = PlacedAt(new Vector3(3.25f, 0, 3.25f));
        Assert.AreEqual("Treadmill", treadmill.Entity.Name);
        // Once turned, the machine covers cells side by side along x and none above its anchor
        // cell along z.
        Assert.AreSame(treadmill, PlacedAt(new Vector3(3.75f, 0, 3.25f)), "it lies along x");
        Assert.AreSame(treadmill, PlacedAt(new Vector3(2.25f, 0, 2.75f)));
        Assert.IsNull(PlacedAt(new Vector3(3.25f, 0, 3.75f)), "not along z");
        // The template's matrix keeps the unturned (1, 2) offset after a placed copy has been
        // turned.
        CollectionAssert.Contains(Template<GymEquipment>("Treadmill").CollisionMatrix.Matrix, new Vector2Int(1, 2), "the template still lies along z");
    }

    [Test]
    public void AMachineIsRefusedOffGymFloor()
    {
        StartGym();
        Coins.Add(CoinsVerb.Reward, 1000, false);

        BuyInShop("BenchPress");
        // Lounge floor is reached at x = 6, corridor at z = 1, and no floor at z = −1. Only gym
        // floor at (4, 0, 3) enables the confirm button.
        DragObject(new Vector3(3, 0.5f, 2), new Vector3(6, 0.5f, 3));
        Assert.IsFalse(PlacerButton("ConfirmButton").interactable, "lounge floor");
        DragObject(new Vector3(6, 0.5f, 3), new Vector3(4, 0.5f, 1));
        Assert.IsFalse(PlacerButton("ConfirmButton").interactable, "corridor floor");
        DragObject(new Vector3(4, 0.5f, 1), new Vector3(4, 0.5f, -1));
        Assert.IsFalse(PlacerButton("ConfirmButton").interactable, "no floor");
        DragObject(new Vector3(4, 0.5f, -1), new Vector3(4, 0.5f, 3));
        Assert.IsTrue(PlacerButton("ConfirmButton").interactable, "gym floor");
    }

    [Test]
    public void CancellingAMoveBringsTheMachineBackWhereItStood()
    {
        StartGym();
        ReachLevel(3);
        var bench = PlacedAt(new Vector3(2.25f, 0, 4.25f));

        Hold(new Vector3(2, 0.5f, 4), 1.2f);
        Click(PlacerButton("RotateRightButton"));
        DragObject(new Vector3(2, 0.5f, 4), new Vector3(4, 0.5f, 3));
        Click(PlacerButton("CancelButton"));

        // The visual returns to its old spot; the turn is not checked.
        Assert.AreEqual(new Vector3(2, 0, 4), bench.VisualGameObject.transform.position);
        Assert.AreSame(bench, PlacedAt(new Vector3(2.25f, 0, 4.25f)));
        // The spot the bench was dragged to stays free.
        Assert.IsNull(PlacedAt(new Vector3(4.25f, 0, 3.25f)));
    }

    [Test]
    public void ARoomIsRefusedWhenItDoesNotTouchTheGym()
    {
        StartGym();
        var room = Services.GetService<ISettingsService>().GetRooms().First(r => r.Name == "SmallGym");

        new ShopWidget.ShopWidgetModel().PlaceRoom(room);
        Frames(2);
        var placer = Object.FindObjectOfType<RoomPlacer>();
        // z = 8 is two units above the row at z = 6 where the room touched the gym in the placing
        // test.
        DragObject(placer.transform.position, new Vector3(1, 0, 8));
        Assert.AreEqual(new Vector3(1, 0, 8), placer.transform.position);
        Assert.IsFalse(RoomPlacerButton("ConfirmButton").interactable);

        Click(RoomPlacerButton("CancelButton"));
        Assert.AreEqual(36, Gym.AllFloors.Count());
        // Cancelling also removes the floor shown by the preview.
        Assert.IsFalse(Collisions.IsFloorAt(new Vector3(1.25f, 0, 8.25f)), "the preview's floor is gone");
    }

    private static Touch Touch(int id, Vector2 position, TouchPhase phase)
    {
        // Only the finger id, position and phase are set; every other Touch field keeps its
        // default.
        return new Touch { fingerId = id, position = position, phase = phase };
    }
}
