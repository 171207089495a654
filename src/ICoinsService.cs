/*
 * Coin balance contract: reactive balance, change event tagged with a CoinsVerb, spending, and
 * adding that returns an int.
 */
using System;
using UniRx;
using UnityEngine;

public interface ICoinsService : IService
{
    event Action<CoinsVerb, long> CoinsChanged;

    ReactiveProperty<long> Coins
    {
        get;
    }
    Sprite Icon
    {
        get;
    }
    void Spend(int cost);
    int Add(CoinsVerb verb, int coins, bool modifiable = true);
}
