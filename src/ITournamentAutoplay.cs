/*
 * Service that is initialised and late-initialised and exposes an observable for tournament button
 * shakes.
 */
using UniRx;

public interface ITournamentAutoplay : IService, IInitializable, ILateInitializable
{
    IObservable<Unit> OnTournamentButtonShake();
}
