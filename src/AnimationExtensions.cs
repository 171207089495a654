using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;

public static class AnimationExtensions
{
    private const float AnimationDuration = 0.25f;

    /// <summary>
    /// Pops a window open: scales it from zero to full size on unscaled time, so it also opens
    /// while the game is paused.
    /// </summary>
    public static void AnimateOpen(this Transform transform, Action onComplete = null)
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, AnimationDuration).SetUpdate(true).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Shrinks a window to nothing on unscaled time, then calls onComplete.
    /// </summary>
    public static void AnimateClose(this Transform transform, Action onComplete = null)
    {
        transform.DOScale(Vector3.zero, AnimationDuration).SetUpdate(true).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// A bag for subscriptions that are disposed when the game object is destroyed.
    /// </summary>
    public static ICollection<IDisposable> GetTrash(this GameObject gameObject)
    {
        return new CompositeDisposable().AddTo(gameObject);
    }
}
