/*
 * Gems popup contract: show for a price, try paying coins and gems, convert between them.
 */
using UniRx;
using UnityEngine;
using System;

public interface IGemsPopupService : IService, IInitializable
{

    void ShowPopup(int requiredPrice, string fromWindow, Action purchaseAction);

    bool TryToPay(out int coins, out int gems);

    int GemsToCoins(int gems);

    int CoinsToGems(int coins);
}
