/*
 * Window view that adds a close-button click stream to the base lifecycle streams.
 */
using UniRx;

namespace MVC
{
    public interface IBaseWindowViewPresenter : IBaseViewPresenter
    {
        IObservable<Unit> OnCloseButtonClicked();
    }
}
