using MVC;

/// <summary>
/// Ties a subscription to a view's life: it is disposed when the view presenter is destroyed.
/// Global, so controllers that import only UniRx see it next to UniRx's own AddTo.
/// </summary>
public static class ViewPresenterExtensions
{
    public static T AddTo<T>(this T disposable, IBaseViewPresenter viewPresenter) where T : IDisposable
    {
        viewPresenter.OnDestroyAsObservable().Subscribe(_ => disposable.Dispose());
        return disposable;
    }
}
