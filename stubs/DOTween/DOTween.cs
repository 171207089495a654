// Stand-in for DG.Tweening.DOTween (DOTween): the generic tweens and sequence factory.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static partial class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, getter, setter, endValue, duration,
                TweenMath.Lerp, (a, b) => a + b, TweenMath.Distance);
        }

        /// <summary>
        /// Tweens a value that lives nowhere but in the setter, from startValue to endValue.
        /// </summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        /// <summary>
        /// Kills the live tweens given this id by SetId, completing them first with complete, and
        /// answers how many there were.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.KillById(targetOrId, complete);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }
}
