using System;
using System.IO;
using NUnit.Framework;
using UnityEngine;

// A test that runs away (a frame that never ends) fails instead of holding up the run.
[assembly: Timeout(120000)]

/// <summary>
/// Starts the game as the host does, on a fresh player folder, and runs frames until a condition holds.
/// </summary>
public static class GameHarness
{
    public static string NewDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "gym-tests", Guid.NewGuid().ToString("N"));
    }

    public static void Start(string dataPath = null, string firstScene = Scenes.Startup)
    {
        Engine.Reset();
        Singleton<ServiceLocator>.Instance.DestroyServices();
        Program.Start(dataPath ?? NewDataPath(), firstScene);
    }

    public static void RunUntil(Func<bool> condition, float maxSeconds = 30f, string what = "condition")
    {
        float waited = 0f;
        while (!condition())
        {
            Assert.That(waited, Is.LessThan(maxSeconds), "Timed out waiting for " + what);
            Engine.Step(1f / 30f);
            waited += 1f / 30f;
        }
    }
}
