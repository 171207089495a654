// Stand-in for DG.Tweening.Sequence (DOTween): a timeline of tweens, intervals and callbacks played as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Appended tweens play one after another in the sequence's time (their own update settings
    /// are ignored); a callback runs when the timeline reaches it. Each Restart loop sets the
    /// tweens back to their start values and runs the callbacks again.
    /// </summary>
    public sealed partial class Sequence : Tween
    {
        private sealed class Entry
        {
            public float Time;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private float _duration;

        internal Sequence()
        {
            EaseType = Ease.Linear;
            TweenManager.Add(this);
        }

        internal override float LoopDuration
        {
            get { return _duration; }
        }

        internal void AddTween(Tween tween)
        {
            TweenManager.Remove(tween);
            _entries.Add(new Entry { Time = _duration, Tween = tween });
            _duration += tween.LoopDuration;
        }

        internal void AddInterval(float interval)
        {
            _duration += interval;
        }

        internal void AddCallback(TweenCallback callback)
        {
            _entries.Add(new Entry { Time = _duration, Callback = callback });
        }

        internal override void Startup()
        {
        }

        internal override void GoTo(float position)
        {
            var time = _duration > 0 ? _duration * EaseFunctions.Evaluate(EaseType, position / _duration) : position;
            foreach (var entry in _entries.ToArray())
            {
                // Done entries stay skipped until the next loop, so going back in time undoes
                // nothing here, unlike DOTween, which plays nested tweens backwards.
                if (entry.Done || time < entry.Time || !IsAlive)
                {
                    continue;
                }

                if (entry.Callback != null)
                {
                    entry.Done = true;
                    entry.Callback();
                    continue;
                }

                var tween = entry.Tween;
                tween.EnsureStarted();
                var local = time - entry.Time;
                if (local < tween.LoopDuration)
                {
                    tween.GoTo(local);
                    continue;
                }

                entry.Done = true;
                tween.GoTo(tween.LoopDuration);
                if (tween.OnCompleteCallback != null)
                {
                    tween.OnCompleteCallback();
                }
            }
        }

        internal override void OnLoopRestart()
        {
            for (var i = _entries.Count - 1; i >= 0; i--)
            {
                var entry = _entries[i];
                entry.Done = false;
                if (entry.Tween != null && entry.Tween.Started)
                {
                    entry.Tween.GoTo(0);
                }
            }
        }

        internal override bool IsTargetGone()
        {
            foreach (var entry in _entries)
            {
                if (entry.Tween != null && entry.Tween.IsTargetGone())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
