/*
 * Cloud save service that is initialised, ticked with unscaled time and told about app pauses. It
 * exposes the user ID and player data, returns request objects by type, persists locally, and
 * persists to the server as an observable with an optional important flag that defaults to false.
 */
using UniRx;

namespace Cloud
{
    public interface ICloudLoadSaveService : IService, ITickableUnscaled, IInitializable, IAppPause
    {
        string UserID { get; }
        PlayerCloudData GetPlayerData();
        T GetRequest<T>() where T : IRequest;
        void LocalPersist();
        IObservable<Unit> PersistToServer( bool important = false );
    }
}
