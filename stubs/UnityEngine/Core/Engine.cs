// Stand-in for the Unity player loop (Unity engine): the one frame loop of the headless game. The host
// and the tests drive it with Step/Run; this file is the single place where the order of a frame lives.
using System.Collections;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        // Hooks of the other stand-ins (same assembly).
        internal static event Action BeforeFrame;
        internal static Action<float, float> TweenStep;
        internal static Action<float, float> RxStep;
        internal static event Action AfterLateUpdate;
        internal static event Action OnReset;

        static bool s_inStep;

        // Set by Application.Quit(); Run stops stepping, the host ends.
        public static bool QuitRequested { get; internal set; }

        // One frame of dt seconds of unscaled time.
        public static void Step(float dt)
        {
            if (s_inStep) throw new InvalidOperationException("Engine.Step called from inside a frame.");
            s_inStep = true;
            try
            {
                Time.Advance(dt);
                SceneManager.LoadPendingScenes();
                Invoke(BeforeFrame);
                World.RunStarts();
                World.RunUpdates("Update");
                Invoke(MEC.Timing.Step);
                Invoke(TweenStep, Time.deltaTime, Time.unscaledDeltaTime);
                Invoke(RxStep, Time.deltaTime, Time.unscaledDeltaTime);
                CoroutineRunner.Step();
                World.RunUpdates("LateUpdate");
                Invoke(AfterLateUpdate);
                CoroutineRunner.EndOfFrame();
                World.FlushDestroys();
                AsyncOperation.CompletePending();
            }
            finally
            {
                s_inStep = false;
            }
        }

        // Steps frames of dt until `seconds` of unscaled time have passed (or the game quit).
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            if (dt <= 0f) throw new ArgumentOutOfRangeException(nameof(dt));
            double elapsed = 0;
            while (elapsed + 1e-6 < seconds && !QuitRequested)
            {
                Step(dt);
                elapsed += dt;
            }
        }

        // Runs an IEnumerator as a Unity coroutine (no owner) and steps frames until it ends. An exception
        // thrown inside it (e.g. a failed assertion) is rethrown here; TimeoutException after the timeout.
        public static void RunCoroutine(IEnumerator routine, float timeoutSeconds = 600f, float dt = 1f / 30f)
        {
            var co = CoroutineRunner.Start(null, routine);
            double elapsed = 0;
            while (!co._done)
            {
                if (elapsed >= timeoutSeconds)
                {
                    CoroutineRunner.Stop(co);
                    throw new TimeoutException("Coroutine did not finish within " + timeoutSeconds + " s of game time.");
                }
                Step(dt);
                elapsed += dt;
            }
            if (co._error != null) ExceptionDispatchInfo.Capture(co._error).Throw();
        }

        // The player leaving (true) or returning to (false) the app: OnApplicationPause(bool) to all.
        public static void SetApplicationPause(bool paused)
        {
            World.SendToAll("OnApplicationPause", paused);
        }

        // Destroys every object (DontDestroyOnLoad too, with OnDisable/OnDestroy), clears scenes, Time,
        // PlayerPrefs memory, loaded assets, Unity and MEC coroutines; then raises OnReset.
        // Scene builders stay registered.
        public static void Reset()
        {
            if (s_inStep) throw new InvalidOperationException("Engine.Reset called from inside a frame.");
            World.Reset();
            SceneManager.ResetState();
            CoroutineRunner.Reset();
            AsyncOperation.Reset();
            MEC.Timing.ResetState();
            Time.Reset();
            PlayerPrefs.ResetMemory();
            AssetLoader.Reset();
            QuitRequested = false;
            Invoke(OnReset);
        }

        // Sends a message (e.g. "OnPostRender") to the enabled MonoBehaviours of one GameObject.
        internal static void SendMessage(GameObject go, string message, params object[] args)
        {
            World.SendToObject(go, message, args);
        }

        static void Invoke(Action hook)
        {
            if (hook == null) return;
            foreach (Action h in hook.GetInvocationList())
            {
                try
                {
                    h();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static void Invoke(Action<float, float> hook, float dt, float udt)
        {
            if (hook == null) return;
            foreach (Action<float, float> h in hook.GetInvocationList())
            {
                try
                {
                    h(dt, udt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
