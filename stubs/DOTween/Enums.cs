// Stand-in for DOTween's enums and delegates (DG.Tweening: Ease, LoopType, RotateMode, TweenCallback; DG.Tweening.Core: DOGetter, DOSetter).
namespace DG.Tweening
{
    /// <summary>
    /// OutQuad is the default of every Tweener; Sequences run linearly.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutSine,
        OutQuad,
        OutExpo,
        OutCirc,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart
    }

    public enum RotateMode
    {
        /// <summary>Turns each axis the short way round.</summary>
        Fast
    }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
