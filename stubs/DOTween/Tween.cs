// Stand-in for DG.Tweening.Tween (DOTween): the common part of tweens and sequences, played by the frame loop.
namespace DG.Tweening
{
    /// <summary>
    /// A tween plays as soon as it is made (from the next tween step), loops as set, calls
    /// OnComplete after its last loop and is then killed. Killing stops it where it is, without
    /// OnComplete. A tween whose target object was destroyed is killed quietly.
    /// </summary>
    public abstract partial class Tween
    {
        internal Ease EaseType;
        internal int Loops = 1;
        internal bool IsIndependentUpdate;
        internal bool IsRelative;
        internal bool IsSpeedBased;
        internal TweenCallback OnCompleteCallback;
        internal object Id;

        internal bool IsAlive = true;
        internal bool IsPlayingNow = true;
        internal bool IsComplete;
        internal bool Started;

        private float _position;
        private int _completedLoops;

        /// <summary>
        /// Length of one loop in seconds; a speed-based tween knows it only once started.
        /// </summary>
        internal abstract float LoopDuration { get; }

        /// <summary>
        /// Reads the start values (at the first step, or when a sequence reaches the tween).
        /// </summary>
        internal abstract void Startup();

        /// <summary>
        /// Sets the target to where the tween is at that time into the loop.
        /// </summary>
        internal abstract void GoTo(float position);

        internal abstract bool IsTargetGone();

        /// <summary>
        /// Called when a new loop begins.
        /// </summary>
        internal virtual void OnLoopRestart()
        {
        }

        internal void EnsureStarted()
        {
            if (!Started)
            {
                Started = true;
                Startup();
            }
        }

        /// <summary>
        /// One tween step of a top-level tween.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (IsTargetGone())
            {
                Kill();
                return;
            }

            EnsureStarted();
            _position += deltaTime;
            while (IsAlive && !IsComplete)
            {
                var duration = LoopDuration;
                if (_position < duration)
                {
                    GoTo(_position);
                    return;
                }

                GoTo(duration);
                _completedLoops++;
                if (Loops >= 0 && _completedLoops >= Loops)
                {
                    Finish();
                    return;
                }

                _position = duration > 0 ? _position - duration : 0;
                OnLoopRestart();
                if (duration <= 0)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Jumps to the end, calls OnComplete and kills the tween.
        /// </summary>
        internal void CompleteNow()
        {
            EnsureStarted();
            GoTo(LoopDuration);
            Finish();
        }

        internal void Kill()
        {
            IsAlive = false;
            TweenManager.Remove(this);
        }

        private void Finish()
        {
            IsComplete = true;
            if (OnCompleteCallback != null)
            {
                OnCompleteCallback();
            }

            Kill();
        }
    }

    /// <summary>
    /// A tween of one value from where it is to an end value (DOTween.To and the DO... shortcuts).
    /// </summary>
    public abstract partial class Tweener : Tween
    {
        protected Tweener()
        {
            EaseType = Ease.OutQuad;
        }
    }
}
