/*
 * In-app purchase contract: reactive initialized flag, product list, purchase, and a gem chest
 * purchase stream.
 */
using System;
using UniRx;
using UnityEngine;

public interface IInAppPurchaseService : IService, IInitializable
{
    void Purchase(Purchasable p);
    ReactiveProperty<bool> HasInitialized
    {
        get;
    }
    HardCurrencyItem[] GetProducts();
    IObservable<Unit> OnGemChestPurchased();
}
