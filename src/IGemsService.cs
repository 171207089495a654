/*
 * Gem balance as a reactive integer, with spend and add operations.
 */
using UniRx;

public interface IGemsService : IService, IInitializable
{
    ReactiveProperty<int> Gems { get; }
    void Spend(int cost);
    void Add(int earned);
}
