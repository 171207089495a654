// Stand-in for UniRx's MainThreadDispatcher (UniRx): the UniRx clock, stepped once a frame by the engine's RxStep hook.
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Each frame: the scaled clock (Scheduler.MainThread) advances by the frame's delta time, the
    /// unscaled one (Scheduler.MainThreadIgnoreTimeScale) by the real delta, then the per-frame
    /// callbacks (EveryUpdate, DelayFrame) run. Engine.Reset drops all pending work.
    /// </summary>
    internal static class FrameLoop
    {
        internal static readonly FrameScheduler Scaled = new FrameScheduler();
        internal static readonly FrameScheduler Unscaled = new FrameScheduler();

        private static readonly List<Action> EveryFrameCallbacks = new List<Action>();

        static FrameLoop()
        {
            Engine.RxStep = Step;
            Engine.OnReset += Reset;
        }

        /// <summary>
        /// Calls the action once every frame, starting with the next step, until disposed.
        /// </summary>
        internal static IDisposable EveryFrame(Action action)
        {
            EveryFrameCallbacks.Add(action);
            return System.Reactive.Disposables.Disposable.Create(() => EveryFrameCallbacks.Remove(action));
        }

        private static void Step(float deltaTime, float unscaledDeltaTime)
        {
            Scaled.Step(deltaTime);
            Unscaled.Step(unscaledDeltaTime);

            foreach (var action in EveryFrameCallbacks.ToArray())
            {
                if (!EveryFrameCallbacks.Contains(action))
                {
                    continue;
                }

                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void Reset()
        {
            Scaled.Clear();
            Unscaled.Clear();
            EveryFrameCallbacks.Clear();
        }
    }
}
