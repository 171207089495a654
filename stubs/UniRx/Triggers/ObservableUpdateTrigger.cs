// Stand-in for UniRx.Triggers.ObservableUpdateTrigger (UniRx): sends a Unit on every Update of its GameObject.
namespace UniRx.Triggers
{
    public partial class ObservableUpdateTrigger : ObservableTriggerBase
    {
        private Subject<Unit> _update;

        private void Update()
        {
            if (_update != null)
            {
                _update.OnNext(Unit.Default);
            }
        }

        public IObservable<Unit> UpdateAsObservable()
        {
            return _update ?? (_update = new Subject<Unit>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            if (_update != null)
            {
                _update.OnCompleted();
            }
        }
    }
}
