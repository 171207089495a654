/*
 * Checks that the load screen's Show completes its fade even with timeScale at 0: it emits once,
 * after more than 0.3 s and by 0.5 s of frames, and never again afterwards.
 */
using System;
using NUnit.Framework;
using UniRx;
using UnityEngine;

public class LoadScreenTests
{
    [Test]
    public void ShowEmitsOnceItsFadeHasRunEvenWithTimeStopped()
    {
        Engine.Reset();
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/_Startup/LoadScreen"));
        var loadScreen = Singleton<ServiceLocator>.Instance.GetService<ILoadScreen>();
        Time.timeScale = 0f;

        int shown = 0;
        loadScreen.Show().Subscribe(_ => shown++);
        Engine.Run(0.3f);
        Assert.AreEqual(0, shown);

        Engine.Run(0.2f);
        Assert.AreEqual(1, shown);
        Engine.Run(1f);
        Assert.AreEqual(1, shown);
    }
}
