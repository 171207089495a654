using System;
using Cloud;
using UniRx;
using UnityEngine;

/// <summary>
/// The player's coins, kept on the save. Coins earned in the gym count as much XP; rewards and
/// refunds do not.
/// </summary>
public class CoinsService : ICoinsService, IInitializable
{
    private ILevelXPService _levelXPService;

    public event Action<CoinsVerb, long> CoinsChanged;

    public ReactiveProperty<long> Coins { get; private set; }
    public Sprite Icon { get; private set; }

    public void Init()
    {
        var services = Singleton<ServiceLocator>.Instance;
        Coins = services.GetService<ICloudLoadSaveService>().GetPlayerData().SaveGame.Coins;
        Icon = services.GetService<ISettingsService>().Load<IconSettings>().GetIcon(IconType.Coins);
        _levelXPService = services.GetService<ILevelXPService>();
    }

    public void Spend(int cost)
    {
        Coins.Value -= cost;
        CoinsChanged?.Invoke(CoinsVerb.Spent, cost);
    }

    /// <summary>
    /// Returns the coins added, which the callers show and track.
    /// </summary>
    public int Add(CoinsVerb verb, int coins, bool modifiable = true)
    {
        Coins.Value += coins;
        if (verb == CoinsVerb.Earn)
        {
            _levelXPService.Add(coins);
        }
        CoinsChanged?.Invoke(verb, coins);
        return coins;
    }
}
