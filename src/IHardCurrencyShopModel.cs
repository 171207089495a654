/*
 * Supplies an array of hard currency items through one call.
 */
using UnityEngine;

public interface IHardCurrencyShopModel
{
	HardCurrencyItem[] GetHCItems();
}
