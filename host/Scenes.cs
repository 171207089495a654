using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One builder per scene: each creates the scene's root objects from the prefabs under
/// Assets/Resources/Scenes/&lt;scene&gt;/, in the order listed, named as their files.
/// </summary>
public static class Scenes
{
    public const string Startup = "_Startup";
    public const string Gym = "_Gym";
    public const string Minigames = "_Minigames";
    public const string Internal = "_Internal";

    public static void Register()
    {
        SceneManager.RegisterSceneBuilder(Startup, () => Build(Startup));
        SceneManager.RegisterSceneBuilder(Gym, () => Build(Gym));
        SceneManager.RegisterSceneBuilder(Minigames, () => Build(Minigames));
        SceneManager.RegisterSceneBuilder(Internal, () => Build(Internal));
    }

    private static readonly string[] StartupRoots =
    {
        "StartupBootstrapper", "ProgressDialog", "DialogBox", "LoadScreen", "StartupAuthentication", "EventSystem", "MainCamera"
    };
    private static readonly string[] GymRoots =
    {
        "CameraRig", "EventSystem", "GymBootstrapper", "TimeController", "VFXService", "LoadScreen", "EntityPlacer",
        "RoomPlacer", "CharacterEditor", "GymNavMeshBuilder", "VisitDirector", "PhotoStudio", "FocusService",
        "SaveDialogOnBackButton", "DialogBox", "ProgressDialog", "ConfirmationDialogBox", "HUD",
        "RushHourWidget", "RenneTroWidget", "TasksWidget", "AscensionWidget", "HeadhunterWidget",
        "Shop", "GemShop", "EntitySelection", "StaffSelection", "RegularsDrawer", "RegularPanel", "RegularShop", "Settings", "GymPage",
        "TournamentWindow", "CompetitionResultsWindow", "FloorSwitcherWidget", "AccountLoginWidget", "IssueReporterWidget"
    };
    private static readonly string[] MinigamesRoots = { "Minigames" };
    private static readonly string[] InternalRoots = { "Internal", "DialogBox", "EventSystem" };

    private static void Build(string scene)
    {
        var roots = scene == Startup ? StartupRoots : scene == Gym ? GymRoots : scene == Internal ? InternalRoots : MinigamesRoots;
        foreach (var root in roots)
        {
            var instance = Object.Instantiate(Resources.Load<GameObject>("Scenes/" + scene + "/" + root));
            instance.name = root;
        }
    }
}
