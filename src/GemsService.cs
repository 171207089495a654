/*
 * Keeps the player's gem count as the save's own reactive property, so Spend and Add change the
 * saved value; Init must run before either.
 */
using Cloud;
using UniRx;

/// <summary>
/// The player's gems, kept on the save.
/// </summary>
public class GemsService : IGemsService
{
    public ReactiveProperty<int> Gems { get; private set; }

    public void Init()
    {
        Gems = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>().GetPlayerData().SaveGame.Gems;
    }

    public void Spend(int cost)
    {
        // Nothing here stops the count going below zero.
        Gems.Value -= cost;
    }

    public void Add(int earned)
    {
        Gems.Value += earned;
    }
}
