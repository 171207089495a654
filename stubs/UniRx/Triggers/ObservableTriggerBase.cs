// Stand-in for UniRx.Triggers.ObservableTriggerBase (UniRx): a MonoBehaviour exposing its Awake, Start and OnDestroy as streams.
using UnityEngine;

namespace UniRx.Triggers
{
    /// <summary>
    /// Each stream sends one Unit and completes when its message comes; subscribing after the
    /// message (or to a destroyed object's OnDestroy) sends it at once. A derived class that
    /// declares its own Awake or Start hides these, as Unity calls only the most derived message.
    /// </summary>
    public abstract partial class ObservableTriggerBase : MonoBehaviour
    {
        private bool _awakeCalled;
        private Subject<Unit> _awake;
        private bool _startCalled;
        private Subject<Unit> _start;
        private bool _destroyCalled;
        private Subject<Unit> _onDestroy;

        private void Awake()
        {
            _awakeCalled = true;
            Raise(_awake);
        }

        public IObservable<Unit> AwakeAsObservable()
        {
            if (_awakeCalled)
            {
                return Observable.ReturnUnit();
            }

            return _awake ?? (_awake = new Subject<Unit>());
        }

        private void Start()
        {
            _startCalled = true;
            Raise(_start);
        }

        public IObservable<Unit> StartAsObservable()
        {
            if (_startCalled)
            {
                return Observable.ReturnUnit();
            }

            return _start ?? (_start = new Subject<Unit>());
        }

        private void OnDestroy()
        {
            RaiseOnCompletedOnDestroy();
            _destroyCalled = true;
            Raise(_onDestroy);
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (_destroyCalled || this == null)
            {
                return Observable.ReturnUnit();
            }

            return _onDestroy ?? (_onDestroy = new Subject<Unit>());
        }

        /// <summary>
        /// Called first thing in OnDestroy, for derived triggers to complete their own streams.
        /// </summary>
        protected abstract void RaiseOnCompletedOnDestroy();

        private static void Raise(Subject<Unit> subject)
        {
            if (subject != null)
            {
                subject.OnNext(Unit.Default);
                subject.OnCompleted();
            }
        }
    }
}
