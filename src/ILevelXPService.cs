/*
 * Level and experience contract: reactive level and XP, XP needed, adding XP, and an ascension
 * XP-loss stream.
 */
using UniRx;

public interface ILevelXPService : IService
{
    IObservable<Unit> OnLostXPBecauseOfAscension();
    ReactiveProperty<int> Level
    {
        get;
    }
    ReactiveProperty<int> Experience
    {
        get;
    }
    int ExperienceNeeded
    {
        get;
    }
    void Add(long gainedXP);
}
