/*
 * Load screen service whose Show call returns a Unit observable.
 */
using UniRx;

public interface ILoadScreen : IService
{
    IObservable<Unit> Show();
}
