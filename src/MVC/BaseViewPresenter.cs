/*
 * Base for view presenters: an ObservableTriggerBase with an empty destroy-time completion hook
 * that exposes UniRx Awake, Start and OnDestroy streams through IBaseViewPresenter.
 */
using UniRx;
using UniRx.Triggers;

namespace MVC
{
    public class BaseViewPresenter : ObservableTriggerBase, IBaseViewPresenter
    {
        protected override void RaiseOnCompletedOnDestroy()
        {
        }

        IObservable<Unit> IBaseViewPresenter.AwakeAsObservable() => this.AwakeAsObservable();
        IObservable<Unit> IBaseViewPresenter.OnDestroyAsObservable() => this.OnDestroyAsObservable();
        IObservable<Unit> IBaseViewPresenter.StartAsObservable() => this.StartAsObservable();
    }
}
