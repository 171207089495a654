// Stand-in for DG.Tweening.ShortcutExtensions and DOTweenModuleUI (DOTween): DO... tweens of Transform, RectTransform and CanvasGroup.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// With snapping the values are rounded to whole numbers.
    /// </summary>
    public static partial class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.position.y, y =>
            {
                var position = target.position;
                position.y = y;
                target.position = position;
            }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        /// <summary>
        /// Tweens the euler angles to endValue, each axis the short way round.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // mode is ignored and every axis turns the short way, unlike DOTween, where
            // FastBeyond360 and the relative modes can pass 360 degrees.
            return new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                (from, to, t) => TweenMath.Lerp(from, TweenMath.ShortestAngles(from, to), t), TweenMath.Add, TweenMath.Distance);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return FloatTween(target, () => target.alpha, a => target.alpha = a, endValue, duration, false);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (from, to, t) => TweenMath.Snap(TweenMath.Lerp(from, to, t), snapping), TweenMath.Add, TweenMath.Distance);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.anchoredPosition.x, x =>
            {
                var position = target.anchoredPosition;
                position.x = x;
                target.anchoredPosition = position;
            }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.anchoredPosition.y, y =>
            {
                var position = target.anchoredPosition;
                position.y = y;
                target.anchoredPosition = position;
            }, endValue, duration, snapping);
        }

        private static Tweener FloatTween(UnityEngine.Object target, Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration, bool snapping)
        {
            return new ValueTweener<float>(target, getter, setter, endValue, duration,
                (from, to, t) => TweenMath.Snap(TweenMath.Lerp(from, to, t), snapping), (a, b) => a + b, TweenMath.Distance);
        }

        private static Tweener Vector3Tween(UnityEngine.Object target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            return new ValueTweener<Vector3>(target, getter, setter, endValue, duration,
                (from, to, t) => TweenMath.Snap(TweenMath.Lerp(from, to, t), snapping), TweenMath.Add, TweenMath.Distance);
        }
    }
}
