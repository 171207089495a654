// Stand-in for UniRx.Scheduler (UniRx): the main-thread schedulers, scaled and unscaled time, driven by the frame loop.
using System.Reactive.Concurrency;

namespace UniRx
{
    public static partial class Scheduler
    {
        /// <summary>
        /// Game time: follows Time.timeScale. The default for UniRx's time-based operators.
        /// </summary>
        public static IScheduler MainThread
        {
            get { return FrameLoop.Scaled; }
        }

        /// <summary>
        /// Real time: keeps running while the game is paused or slowed.
        /// </summary>
        public static IScheduler MainThreadIgnoreTimeScale
        {
            get { return FrameLoop.Unscaled; }
        }
    }
}
