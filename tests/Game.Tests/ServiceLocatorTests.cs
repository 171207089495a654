/*
 * Builds a scene in code whose bootstrapper registers a probe service, then steps two frames at
 * half time scale to check when Init, LateInit and both kinds of Tick run. The scene builder
 * creates the bootstrapper itself, so the probe is handed over through a static field set before
 * LoadScene. DestroyServices runs at the start and at the end, so neither another test's services
 * nor the probe stay in the locator.
 */
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The service lifecycle as the game's Bootstrapper drives it through the ServiceLocator.
/// </summary>
public class ServiceLocatorTests
{
    /// <summary>
    /// Records the frame number of each init call and sums the delta time each kind of tick
    /// receives.
    /// </summary>
    private class Probe : IService, IInitializable, ILateInitializable, ITickable, ITickableUnscaled
    {
        public int InitFrame = -1;
        public int LateInitFrame = -1;
        public float Scaled;
        public float Unscaled;

        public void Init() { InitFrame = Time.frameCount; }
        public void LateInit() { LateInitFrame = Time.frameCount; }
        public void Tick(float deltaTime) { Scaled += deltaTime; }
        public void TickUnscaled(float deltaTime) { Unscaled += deltaTime; }
    }

    private class ProbeBootstrapper : Bootstrapper
    {
        public static Probe Probe;

        /// <summary>
        /// Registers during Awake, before the locator's Start, which is the case the test name
        /// describes.
        /// </summary>
        protected override void Awake()
        {
            Singleton<ServiceLocator>.Instance.RegisterService(Probe);
        }
    }

    [Test]
    public void AServiceRegisteredBeforeStartIsInitialisedAtStartLateInitialisedNextFrameAndTickedEachFrame()
    {
        Engine.Reset();
        Singleton<ServiceLocator>.Instance.DestroyServices();
        var probe = ProbeBootstrapper.Probe = new Probe();
        SceneManager.RegisterSceneBuilder("Probe", () => new GameObject("Bootstrapper").AddComponent<ProbeBootstrapper>());
        SceneManager.LoadScene("Probe");
        Time.timeScale = 0.5f;

        Engine.Step(0.1f);
        Assert.AreEqual(Time.frameCount, probe.InitFrame, "Init at Start");
        Assert.AreEqual(-1, probe.LateInitFrame, "no LateInit in the first frame");
        // At timeScale 0.5, a 0.1 s step gives 0.05 to the scaled tick and the full 0.1 to the
        // unscaled one.
        Assert.AreEqual(0.05f, probe.Scaled, 1e-5f);
        Assert.AreEqual(0.1f, probe.Unscaled, 1e-5f);

        Engine.Step(0.1f);
        // The second step brings the sums to 0.1 scaled and 0.2 unscaled, and LateInit runs in
        // this frame only.
        Assert.AreEqual(probe.InitFrame + 1, probe.LateInitFrame, "LateInit one frame later");
        Assert.AreEqual(0.1f, probe.Scaled, 1e-5f);
        Assert.AreEqual(0.2f, probe.Unscaled, 1e-5f);
        Singleton<ServiceLocator>.Instance.DestroyServices();
    }
}
