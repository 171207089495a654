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

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }
}
