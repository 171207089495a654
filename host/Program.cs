using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the Unity player's part. Sets the paths, registers the scene builders, loads
/// the first scene (_Startup unless the command line names another) and runs the frame loop for the
/// game time given on the command line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        string dataPath = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
        string firstScene = args.Length > 2 ? args[2] : Scenes.Startup;

        Start(dataPath, firstScene);
        Engine.Run(seconds);
        return 0;
    }

    /// <summary>
    /// Everything before the first frame; the tests start the game the same way.
    /// </summary>
    public static void Start(string persistentDataPath, string firstScene = Scenes.Startup)
    {
        Directory.CreateDirectory(persistentDataPath);
        Application.persistentDataPath = persistentDataPath;
        Scenes.Register();
        SceneManager.LoadScene(firstScene);
    }
}
