// Stand-in for UniRx.Triggers.ObservableDestroyTrigger (UniRx): sends a Unit when its GameObject is destroyed (AddTo uses it).
using UnityEngine;

namespace UniRx.Triggers
{
    public partial class ObservableDestroyTrigger : MonoBehaviour
    {
        /// <summary>
        /// Sends one Unit and completes when the object is destroyed; subscribing afterwards gets
        /// that Unit at once.
        /// </summary>
        private bool _destroyCalled;
        private Subject<Unit> _onDestroy;

        private void OnDestroy()
        {
            _destroyCalled = true;
            if (_onDestroy != null)
            {
                _onDestroy.OnNext(Unit.Default);
                _onDestroy.OnCompleted();
            }
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (_destroyCalled || this == null)
            {
                return Observable.ReturnUnit();
            }

            return _onDestroy ?? (_onDestroy = new Subject<Unit>());
        }
    }
}
