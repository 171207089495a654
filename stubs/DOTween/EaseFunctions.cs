// Stand-in for DOTween's easing equations (DOTween): maps a tween's linear progress to its eased progress.
namespace DG.Tweening
{
    internal static class EaseFunctions
    {
        private const float BackOvershoot = 1.70158f;

        /// <summary>
        /// t runs 0..1; the result is 0 at 0 and 1 at 1 (Back eases overshoot in between).
        /// </summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad:
                    return -t * (t - 2);
                case Ease.OutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InBack:
                    return t * t * ((BackOvershoot + 1) * t - BackOvershoot);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((BackOvershoot + 1) * t + BackOvershoot) + 1;
                default:
                    return t;
            }
        }
    }
}
