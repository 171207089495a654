/*
 * Plays competitions through the game's own UI after booting into the gym scene. StartGym waits
 * for the gym, six competitions, a regular and the minigames service. Click, ButtonAt and
 * ActiveRows press buttons that are found by their path in the tournament window. JoinWithRegular
 * and PressPlay take a regular into a Municipal competition and into its minigame, where Input
 * taps and touches are fed while the engine runs, and WaitForMinigameEnd waits for the minigame
 * window to close. PassTime moves the server's clock and the game's clock by the same amount, and
 * the autoplay and results tests rely on this.
 */
using System.Linq;
using CompetitionResultsWindow;
using Minigames;
using NUnit.Framework;
using TournamentWindow;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Competitions and minigames from the host's gym scene: the tournament window, joining, the three
/// minigames, bought attempts, autoplay, and the results with their gems.
/// </summary>
public class CompetitionTests
{
    private static ServiceLocator Locator
    {
        get { return Singleton<ServiceLocator>.Instance; }
    }

    private static ICompetitionsService Competitions
    {
        get { return Locator.GetService<ICompetitionsService>(); }
    }

    private static SaveGameV1 Save
    {
        // This is read again on every access, so it always gives the player data the cloud service
        // holds at that moment.
        get { return Locator.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData().SaveGame; }
    }

    private static RegularCustomer Regular
    {
        // This is the first regular in the list, the same one JoinWithRegular picks by default.
        get { return Locator.GetService<IVisitDirectorService>().RegularCustomers[0]; }
    }

    [TearDown]
    public void TearDown()
    {
        GameSparks.GameSparksServer.DataPath = null;
        GameSparks.GameSparksServer.Reset();
    }

    /// <summary>
    /// Time passes for the game and for the server.
    /// </summary>
    private static void PassTime(double seconds)
    {
        // The whole span is given to one Engine.Step. For example, PassTime(86400) moves both
        // clocks a day at once instead of running the frames one by one as Engine.Run does.
        GameSparks.GameSparksServer.ClockOffset += System.TimeSpan.FromSeconds(seconds);
        Engine.Step((float) seconds);
    }

    /// <summary>
    /// A new player in the gym, with the competitions loaded, a regular and the minigames scene; the
    /// build's quests (the tutorial, which holds the input) are off.
    /// </summary>
    private static void StartGym()
    {
        GameHarness.Start();
        Engine.Step(1f / 30f);
        // Quests are turned off after one frame and before the gym is awaited, so the tutorial
        // does not hold the input that later clicks and touches need.
        Locator.GetService<ISettingsService>().Load<BuildSettings>().Quests = false;
        GameHarness.RunUntil(() => SceneManager.GetActiveScene().name == "_Gym", 30f, "the gym scene");
        // The wait needs a regular because Regular and JoinWithRegular index RegularCustomers[0].
        // Six is also the row count the tournament window test expects.
        GameHarness.RunUntil(() => Competitions != null && Competitions.GetCompetitions().Count == 6
            && Locator.GetService<IVisitDirectorService>().RegularCustomers.Count > 0
            && Locator.GetService<IMinigamesService>() != null, 30f, "competitions, a regular and the minigames");
        Engine.Run(0.5f);
    }

    private static T Find<T>() where T : Component
    {
        // First throws if no object of type T exists, so a missing view fails the test here.
        return Object.FindObjectsOfType<T>().First();
    }

    private static void Click(Button button)
    {
        // Only checks what a player could see: the button is active in the hierarchy and its own
        // interactable flag is set. It then invokes onClick directly, so OnPointerClick and its
        // CanvasGroup check are bypassed. The 0.2 s run lets the click take effect.
        Assert.IsTrue(button.gameObject.activeInHierarchy && button.interactable, button.name + " is not clickable");
        button.onClick.Invoke();
        Engine.Run(0.2f);
    }

    private static Button ButtonAt(Transform view, string path)
    {
        // If the path is missing, Find gives null and GetComponent throws a
        // NullReferenceException.
        return view.Find(path).GetComponent<Button>();
    }

    private static Transform Window
    {
        get { return Find<TournamentWindowViewPresenter>().transform; }
    }

    private static Transform[] ActiveRows(string content)
    {
        // Iterating a Transform yields its direct children. Inactive children are skipped, so
        // index 0 is the first row that is shown.
        return Window.Find(content).Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    }

    private static void OpenTournamentWindow()
    {
        Click(GameObject.Find("TournamentWindow/TournamentButton").GetComponent<Button>());
        // The window counts as open once its Base object is active.
        Assert.IsTrue(Window.Find("Base").gameObject.activeSelf);
    }

    /// <summary>
    /// Selects a regular and the Municipal competition of the stat, and presses JOIN.
    /// </summary>
    private static Competition JoinWithRegular(StatName stat, int regular = 0)
    {
        // The window is opened only when Base is inactive. This way a second join in the same test
        // reuses the window that is already open.
        if (!Window.Find("Base").gameObject.activeSelf)
        {
            OpenTournamentWindow();
        }
        var competitions = Competitions.GetCompetitions();
        // The position of the competition in the service's list is used as the row index. This
        // relies on the rows being listed in that same order, which the tournament window test
        // checks by comparing types.
        int index = competitions.FindIndex(c => c.Type == CompetitionType.Municipal && c.CompetitionStat == stat);
        // The regular's row is selected before the competition's row. After both clicks the action
        // button must read JOIN.
        Click(ButtonAt(ActiveRows("Base/Regulars/Content")[regular], "Base"));
        Click(ButtonAt(ActiveRows("Base/Competitions/Content")[index], "Base"));
        Assert.AreEqual("JOIN", Window.Find("Base/Selected/JoinPlayButton/Label").GetComponent<Text>().text);
        Click(ButtonAt(Window, "Base/Selected/JoinPlayButton"));
        Engine.Run(0.5f);
        // Looks up the competition by the regular's name. This gives null if the join did not
        // register, which ARegularJoinsACompetition asserts against.
        return Competitions.GetCompetition(Locator.GetService<IVisitDirectorService>().RegularCustomers[regular].Name);
    }

    private static void BuyAttempt()
    {
        Click(ButtonAt(Window, "Base/Selected/BuyAttemptsButton"));
        // Each purchase opens a confirmation dialog, and its AcceptButton must be pressed to
        // complete it.
        Click(Find<ConfirmationDialogBoxViewPresenter>().GetComponentsInChildren<Button>().First(b => b.name == "AcceptButton"));
    }

    /// <summary>
    /// Presses PLAY and closes the minigame's instructions.
    /// </summary>
    private static void PressPlay()
    {
        // Asserting PLAY first makes a join that did not take effect fail here rather than later
        // in the minigame.
        Assert.AreEqual("PLAY", Window.Find("Base/Selected/JoinPlayButton/Label").GetComponent<Text>().text);
        Click(ButtonAt(Window, "Base/Selected/JoinPlayButton"));
        CloseDialog();
    }

    private static void CloseDialog()
    {
        // Several dialog boxes can exist at once. The first one whose AcceptButton is active in
        // the hierarchy is pressed, which here is the minigame's instructions.
        Click(Object.FindObjectsOfType<DialogBox.DialogBoxViewPresenter>()
            .Select(d => d.transform.Find("Base/Container/AcceptButton")).First(b => b.gameObject.activeInHierarchy).GetComponent<Button>());
    }

    private static Camera MinigameCamera
    {
        get { return GameObject.Find("Minigames/MinigameCamera").GetComponent<Camera>(); }
    }

    private static Vector2 ScreenPoint(Transform target)
    {
        // Uses the minigame camera so that taps land where that camera shows the object. The
        // implicit Vector3 to Vector2 conversion drops z.
        return MinigameCamera.WorldToScreenPoint(target.position);
    }

    private static void WaitForMinigameEnd()
    {
        // The minigame window's status stays true while it is open. Up to 90 s is allowed for all
        // three rounds.
        GameHarness.RunUntil(() => !Locator.GetService<IWindowService>().GetWindowStatus(WindowType.Minigame).Value, 90f, "the minigame's end");
    }

    private static Transform OwnRow(Transform results)
    {
        // The player's row is the only one whose Background is exactly white. Single throws if
        // there is no such row or more than one.
        return results.Find("Base/Results/Content").Cast<Transform>().Single(r => r.Find("Background").GetComponent<Image>().color == Color.white);
    }

    [Test]
    public void TheTournamentWindowShowsTheCompetitionsOfThePlayersLevel()
    {
        StartGym();
        // Level 1 competitions carry -L1- in their IDs. Raising the level to 6 and running half a
        // second should swap them for the -L2- set.
        Assert.IsTrue(Competitions.GetCompetitions().All(c => c.ID.Contains("-L1-")));
        Save.Level.Value = 6;
        Engine.Run(0.5f);

        OpenTournamentWindow();

        var rows = ActiveRows("Base/Competitions/Content");
        Assert.AreEqual(6, rows.Length);
        Assert.IsTrue(Competitions.GetCompetitions().All(c => c.ID.Contains("-L2-")), "levels 6-10 have their own competitions");
        // Each shown row's Type text must equal the type of the competition at the same position
        // in the service's list.
        Assert.AreEqual(Competitions.GetCompetitions().Select(c => c.Type.ToString()),
            rows.Select(r => r.Find("Type").GetComponent<Text>().text));
        Assert.AreEqual(Regular.Name, ActiveRows("Base/Regulars/Content")[0].Find("Name").GetComponent<Text>().text);
    }

    [Test]
    public void ARegularJoinsACompetition()
    {
        StartGym();

        var competition = JoinWithRegular(StatName.Speed);

        Assert.IsNotNull(competition);
        Assert.AreEqual(StatName.Speed, competition.CompetitionStat);
        Assert.AreEqual("PLAY", Window.Find("Base/Selected/JoinPlayButton/Label").GetComponent<Text>().text);
        // A fresh entry has one play attempt.
        Assert.AreEqual("1", Window.Find("Base/Selected/PlayAttempts").GetComponent<Text>().text);

        // The server keeps the entry: a fresh request lists the regular.
        var request = new GetCompetitionsRequest();
        bool answered = false;
        // The request is sent for the player's current level, the same level the window's
        // competitions were loaded for.
        System.ObservableExtensions.Subscribe(request.Execute(Save.Level.Value), _ => answered = true);
        GameHarness.RunUntil(() => answered, 5f, "the competitions");
        // First throws if the joined competition's ID is missing from the freshly fetched list.
        Assert.AreEqual(Regular.Name, request.Data.First(d => d.ID == competition.ID).RegularParticipating);
    }

    [Test]
    public void StoppingThePointerInTheGreenZoneScoresTheStrengthGame()
    {
        StartGym();
        var competition = JoinWithRegular(StatName.Strength);
        PressPlay();

        var strength = Find<MinigameStrength>().transform;
        var pointer = strength.Find("Pointer");
        // The y values of BotCenter and TopCenter bound the green zone. The touch is released once
        // the pointer is more than 1 unit above the bottom and still below the top.
        float bottom = strength.Find("BotCenter").position.y, top = strength.Find("TopCenter").position.y;
        Input.Tap(Vector2.zero); // starts the game
        Engine.Run(0.2f);
        // Each of the three rounds holds the touch, releases it in the zone, then waits for the
        // pointer to fall 300 units below the bottom before the next hold.
        for (int attempt = 0; attempt < 3; attempt++)
        {
            Input.BeginTouch(0, Vector2.zero);
            GameHarness.RunUntil(() => pointer.position.y > bottom + 1f && pointer.position.y < top, 10f, "the pointer in the green zone");
            Input.EndTouch(0);
            Engine.Run(0.2f);
            GameHarness.RunUntil(() => pointer.position.y < bottom - 300f, 10f, "the pointer back down");
        }
        WaitForMinigameEnd();

        // Three stops in the green zone must give the regular's Strength plus 30; for example, a
        // Strength of 50 scores 80. This uses up the one attempt, and the play button is disabled.
        Assert.AreEqual(Regular.Stats.Strength + 30, competition.Result);
        Assert.AreEqual(0, competition.PlayAttempts);
        Assert.IsFalse(Window.Find("Base/Selected/JoinPlayButton").GetComponent<Button>().interactable);
    }

    [Test]
    public void TappingFloatiesOnTheLinesScoresTheSpeedGame()
    {
        StartGym();
        var competition = JoinWithRegular(StatName.Speed);
        PressPlay();

        Input.Tap(Vector2.zero); // starts the game
        Engine.Run(0.2f);
        var floaties = Find<MinigameSpeed>().transform.Find("Floaties");
        // The counter advances only when a tap is made, so the loop steps one frame at a time. The
        // assert ends it if the minigame closes before three taps.
        for (int taps = 0; taps < 3; )
        {
            Assert.IsTrue(Locator.GetService<IWindowService>().GetWindowStatus(WindowType.Minigame).Value, "the lines ran out");
            Engine.Step(1f / 30f);
            // A floatie is on a line when it is active, not yet pinned, and some collider within
            // 0.3 units carries a SegmentCollider.
            var onLine = floaties.Cast<Transform>().FirstOrDefault(f => f.gameObject.activeSelf && !f.Find("Pinned").gameObject.activeSelf
                && Physics.OverlapSphere(f.position, 0.3f).Any(c => c.GetComponent<SegmentCollider>() != null));
            if (onLine != null)
            {
                Input.Tap(ScreenPoint(onLine));
                Engine.Run(0.2f);
                taps++;
            }
        }
        WaitForMinigameEnd();

        // Only requires a score above the regular's base Speed, because the bonus depends on
        // timing.
        Assert.Greater(competition.Result, Regular.Stats.Speed);
    }

    [Test]
    public void DroppingJewelsIntoAChainScoresTheBeautyGame()
    {
        StartGym();
        var competition = JoinWithRegular(StatName.Beauty);
        PressPlay();

        var game = Find<MinigameBeauty>();
        var beauty = game.transform;
        // The board is a flat array indexed column * 5 + row, so the five rows and the windows
        // used below span columns 0 to 4.
        var board = beauty.Find("Board").Cast<Transform>().Select(t => t.GetComponent<ReplaceableJewel>()).ToArray();
        var draggables = beauty.Find("Draggables").GetComponentsInChildren<DraggableJewel>(true);
        // For each row, each four-column window starting at column 0 or 1, and each draggable
        // colour, the search lists the jewels in that window not yet of that colour, then picks
        // the shortest list. For example, red, red, blue, red with a red draggable gives a
        // one-jewel list, so the blue jewel is replaced.
        for (int attempt = 0; attempt < 3; attempt++)
        {
            // The fewest drops that make four of one colour in a row of the board.
            var moves = Enumerable.Range(0, 5).SelectMany(row => Enumerable.Range(0, 2).SelectMany(start =>
                    draggables.Select(d => d.JewelColor).Select(color => Enumerable.Range(start, 4)
                        .Select(column => board[column * 5 + row]).Where(j => j.GetColor() != color)
                        .Select(j => new { Jewel = j, Color = color }).ToList())))
                .OrderBy(m => m.Count).First();
            // Only the first jewel of the chosen list is dropped in this attempt.
            var move = moves[0];
            var from = ScreenPoint(draggables.First(d => d.JewelColor == move.Color).transform);
            var to = ScreenPoint(move.Jewel.transform);
            // The drag starts on the draggable of the chosen colour, passes the midpoint and moves
            // to the target twice before it is released.
            Input.BeginTouch(0, from);
            Input.MoveTouch(0, (from + to) / 2);
            Input.MoveTouch(0, to);
            Input.MoveTouch(0, to);
            Input.EndTouch(0);
            Engine.Run(0.3f);
            // There is no settle wait after the third drop, because WaitForMinigameEnd follows.
            if (attempt < 2)
            {
                GameHarness.RunUntil(() => !game.IsDraggingLocked(), 10f, "the jewels to settle");
            }
        }
        WaitForMinigameEnd();

        Assert.Greater(competition.Result, Regular.Stats.Beauty);
    }

    [Test]
    public void TheSecondAndThirdAttemptsCostGemsAndNoFourthIsSold()
    {
        StartGym();
        var competition = JoinWithRegular(StatName.Strength);
        // Coins are set to ExperienceNeeded / 50 + 50, and the assertions show this is exactly the
        // first purchase's price; for example, 1000 needed gives 70 coins. The 8 + 15 gems then
        // pay the next two purchases, 8 and then 15.
        Save.Coins.Value = Locator.GetService<ILevelXPService>().ExperienceNeeded / 50 + 50;
        Save.Gems.Value = 8 + 15;

        BuyAttempt();
        Assert.AreEqual(0, Save.Coins.Value);
        BuyAttempt();
        Assert.AreEqual(15, Save.Gems.Value);
        BuyAttempt();

        Assert.AreEqual(0, Save.Gems.Value);
        // The attempt from joining plus three purchases gives 4. After that the buy button is
        // hidden.
        Assert.AreEqual(4, competition.PlayAttempts);
        Assert.IsFalse(Window.Find("Base/Selected/BuyAttemptsButton").gameObject.activeSelf);
    }

    [Test]
    public void AutoplayEntersTheBestRegularInTheLastHoursOfTheCompetition()
    {
        // The server's first rounds (its rounds count from 2018-01-01) end a day from now.
        var settings = GameSparks.GameSparksServer.Settings;
        settings.MunicipalDuration = settings.InternationalDuration = System.DateTime.UtcNow.AddDays(1) - new System.DateTime(2018, 1, 1);
        StartGym();
        // Level 6 is past the level that autoplay waits for, unlike level 5 in the next test.
        Save.Level.Value = 6;
        Engine.Run(1f);
        var competition = Competitions.GetCompetition(CompetitionType.Municipal, StatName.Strength);
        Assert.IsNull(competition.RegularCustomerName);
        // The player looks at the regular and closes the window with him selected.
        OpenTournamentWindow();
        Click(ButtonAt(ActiveRows("Base/Regulars/Content")[0], "Base"));
        // The window is closed with the regular still selected, and autoplay must still choose by
        // stats.
        Click(ButtonAt(Window, "Base/CloseButton"));

        // Time passes until four hours are left.
        PassTime(competition.CompetitionEnd.Value - 4 * 3600 + 60);
        // PassTime above treats CompetitionEnd as seconds left. With 86,400 s left it passes
        // 72,060 s, leaving 14,340 s, one minute inside the last four hours.
        Engine.Run(0.5f);

        // The regular with the highest Strength is expected. Its Result is its plain Strength,
        // because no minigame is played.
        var best = Locator.GetService<IVisitDirectorService>().RegularCustomers.OrderByDescending(r => r.Stats.Strength).First();
        Assert.AreEqual(best.Name, competition.RegularCustomerName);
        Assert.AreEqual(best.Stats.Strength, competition.Result);
        // After entering Strength, the autoplay state must record Speed as its last competition
        // stat.
        Assert.AreEqual(StatName.Speed, Save.MunicipalTournamentAutoplayState.LastAutoPlayCompetitionStat);
        var button = GameObject.Find("TournamentWindow/TournamentButton").transform;
        // The tournament button must rotate away from identity within 2 s, which is its shake.
        GameHarness.RunUntil(() => button.localRotation != Quaternion.identity, 2f, "the tournament button's shake");
    }

    [Test]
    public void AutoplayWaitsUntilThePlayerIsPastItsLevel()
    {
        StartGym();
        Save.Level.Value = 5;
        Engine.Run(1f);
        var competition = Competitions.GetCompetition(CompetitionType.Municipal, StatName.Strength);

        // Math.Max keeps the step at zero or more when less than four hours are left already.
        PassTime(System.Math.Max(0, competition.CompetitionEnd.Value - 4 * 3600 + 60));
        Engine.Run(0.5f);

        // At level 5 no regular may have been entered, even inside the last four hours.
        Assert.IsNull(competition.RegularCustomerName);
    }

    [Test]
    public void AnEndedCompetitionShowsThePlacingAndPaysItsGems()
    {
        StartGym();
        var competition = JoinWithRegular(StatName.Beauty);
        Locator.GetService<IWindowService>().CloseSpecificWindow(WindowType.Tournament);
        // A result of 40 is recorded directly instead of playing the minigame.
        Competitions.CalculateResultAndAddHistoryLog(competition, 40);
        // Gems are read after the join, so only the reward should change them.
        int gems = Save.Gems.Value;

        PassTime(competition.CompetitionEnd.Value + 60);
        var results = Find<CompetitionResultsWindowViewPresenter>().transform;
        GameHarness.RunUntil(() => results.Find("Base").gameObject.activeSelf, 5f, "the results window");
        Engine.Run(1f);

        var own = OwnRow(results);
        // The placement text ends in a dot, such as "3."; trimming it leaves the number.
        int place = int.Parse(own.Find("Placement").GetComponent<Text>().text.TrimEnd('.'));
        var rewards = Locator.GetService<ISettingsService>().GetCompetitionRewards();
        // Places beyond the reward table pay nothing. With three rewards, 2nd place gets
        // rewards[1].MunicipalGemReward and 5th place gets 0.
        int reward = place <= rewards.Count ? rewards[place - 1].MunicipalGemReward : 0;
        Assert.AreEqual(gems + reward, Save.Gems.Value);
        Assert.AreEqual(competition.Result.ToString(), own.Find("Result").GetComponent<Text>().text);
        // Once its results are shown, the regular no longer has a competition.
        Assert.IsNull(Competitions.GetCompetition(Regular.Name));
    }

    [Test]
    public void ResultsOfCompetitionsEndingTogetherAreShownOneAfterTheOther()
    {
        StartGym();
        var regulars = Locator.GetService<IVisitDirectorService>().RegularCustomers;
        // A second regular comes, as the regular shop brings one.
        Locator.GetService<IVisitDirectorService>().SpawnSpecificRegular("Second Regular", CustomerSex.Female,
            new RegularStats { Strength = 100, Speed = 100, Beauty = 100 }, null, Regular.Stamina.Type);
        // Running half a second lets the second regular appear in the list, so row 1 exists for
        // the second join.
        Engine.Run(0.5f);
        JoinWithRegular(StatName.Strength, 0);
        var second = JoinWithRegular(StatName.Speed, 1);
        Locator.GetService<IWindowService>().CloseSpecificWindow(WindowType.Tournament);

        // The clock passes the Speed competition's end. The test expects both competitions'
        // results to appear from this single jump.
        PassTime(second.CompetitionEnd.Value + 60);
        var results = Find<CompetitionResultsWindowViewPresenter>().transform;
        GameHarness.RunUntil(() => results.Find("Base").gameObject.activeSelf, 5f, "the results window");
        Engine.Run(1f);
        // The first results shown are those of regular 0. Closing the window brings up regular 1's
        // results, and closing it again leaves the window hidden.
        Assert.AreEqual(regulars[0].Name, OwnRow(results).Find("RegularName").GetComponent<Text>().text);

        Click(ButtonAt(results, "Base/CloseButton"));
        Engine.Run(1f);
        Assert.AreEqual(regulars[1].Name, OwnRow(results).Find("RegularName").GetComponent<Text>().text);

        Click(ButtonAt(results, "Base/CloseButton"));
        Engine.Run(1f);
        Assert.IsFalse(results.Find("Base").gameObject.activeSelf);
    }
}
