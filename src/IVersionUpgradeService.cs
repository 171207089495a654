/*
 * Runs an upgrade and signals it through a Unit observable.
 */
using UniRx;

public interface IVersionUpgradeService : IService
{
    IObservable<Unit> Upgrade();
}
