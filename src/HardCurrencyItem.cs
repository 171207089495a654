/*
 * Plain data for one hard-currency shop product: identifier, display text, icon, amount and bonus.
 */
using UnityEngine;

public class HardCurrencyItem {
  public Purchasable ID;
  public string Name;
  public string Cost;
  public string Description;
  public Sprite Icon;
  public long HardCurrencyToGain;
  public int BonusHardCurrency;
}
