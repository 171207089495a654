/*
 * Base view contract that exposes the awake, start and destroy moments as Unit observables.
 */
using UniRx;

namespace MVC
{
    public interface IBaseViewPresenter
    {
        IObservable<Unit> AwakeAsObservable();
        IObservable<Unit> OnDestroyAsObservable();
        IObservable<Unit> StartAsObservable();
    }
}
