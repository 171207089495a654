// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): chained settings of tweens and the building of sequences.
namespace DG.Tweening
{
    /// <summary>
    /// Settings take effect when the tween starts (its next step), so they are given right after
    /// making it, as the game does.
    /// </summary>
    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease;
            return t;
        }

        /// <summary>
        /// -1 loops until killed.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.Loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.Loops = loops;
            return t;
        }

        /// <summary>
        /// The end value becomes an offset from the start value.
        /// </summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.IsRelative = true;
            return t;
        }

        /// <summary>
        /// The duration given becomes a speed in units per second.
        /// </summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.IsSpeedBased = true;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            t.IsSpeedBased = isSpeedBased;
            return t;
        }

        /// <summary>
        /// With true the tween runs on unscaled time, ignoring Time.timeScale.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// The id by which DOTween.Kill finds the tween.
        /// </summary>
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.Id = id;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AddTween(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(callback);
            return s;
        }
    }
}
