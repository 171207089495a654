// Stand-in for DOTween's TweenerCore (DOTween): a Tweener of one value of type T through a getter and a setter.
using DG.Tweening.Core;

namespace DG.Tweening
{
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly object _target;
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly T _endValue;
        private readonly float _durationOrSpeed;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, T> _add;
        private readonly Func<T, T, float> _distance;
        private T _from;
        private T _to;
        private float _duration;

        /// <param name="lerp">Value between from and to at an eased progress (which may leave 0..1).</param>
        /// <param name="add">Start plus end value, for SetRelative.</param>
        /// <param name="distance">How far apart two values are, for SetSpeedBased.</param>
        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _durationOrSpeed = duration;
            _duration = duration;
            _lerp = lerp;
            _add = add;
            _distance = distance;
            TweenManager.Add(this);
        }

        internal override float LoopDuration
        {
            get { return _duration; }
        }

        internal override void Startup()
        {
            _from = _getter();
            _to = IsRelative ? _add(_from, _endValue) : _endValue;
            if (IsSpeedBased)
            {
                _duration = _durationOrSpeed > 0 ? _distance(_from, _to) / _durationOrSpeed : 0;
            }
        }

        internal override void GoTo(float position)
        {
            var progress = _duration > 0 ? Math.Min(position / _duration, 1f) : 1f;
            _setter(_lerp(_from, _to, EaseFunctions.Evaluate(EaseType, progress)));
        }

        internal override bool IsTargetGone()
        {
            var unityObject = _target as UnityEngine.Object;
            return (object)unityObject != null && unityObject == null;
        }
    }
}
