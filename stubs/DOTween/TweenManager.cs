// Stand-in for DOTween's tween manager (DOTween): holds the playing tweens and advances them at the engine's TweenStep.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each frame every live top-level tween advances by the frame's delta time, or by the real
    /// delta for SetUpdate(true). Tweens made during the step start at the next one. A tween
    /// whose setter or callback throws is logged and killed. Engine.Reset drops them all.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> Tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.TweenStep = Step;
            Engine.OnReset += Tweens.Clear;
        }

        internal static void Add(Tween tween)
        {
            Tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            Tweens.Remove(tween);
        }

        internal static int KillById(object id, bool complete)
        {
            var killed = Tweens.FindAll(tween => tween.IsAlive && Equals(tween.Id, id));
            foreach (var tween in killed)
            {
                tween.Kill(complete);
            }
            return killed.Count;
        }

        private static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in Tweens.ToArray())
            {
                if (!tween.IsAlive || !tween.IsPlayingNow)
                {
                    continue;
                }

                try
                {
                    tween.Advance(tween.IsIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.Kill();
                }
            }
        }
    }
}
