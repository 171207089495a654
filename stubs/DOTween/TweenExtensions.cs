// Stand-in for DG.Tweening.TweenExtensions (DOTween): controlling and querying a tween.
namespace DG.Tweening
{
    public static partial class TweenExtensions
    {
        /// <summary>
        /// Stops the tween for good; with complete, it first jumps to its end and calls OnComplete.
        /// A null or already dead tween is left alone.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.IsAlive)
            {
                return;
            }

            if (complete)
            {
                t.CompleteNow();
            }

            t.Kill();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.IsPlayingNow = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.IsPlayingNow = false;
            return t;
        }

        /// <summary>
        /// False for null and for killed or completed tweens.
        /// </summary>
        public static bool IsActive(this Tween t)
        {
            return t != null && t.IsAlive;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.IsAlive && t.IsPlayingNow;
        }
    }
}
