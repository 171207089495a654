/*
 * Shows one product card in the hard currency shop. The shop controller fills it through InitItem,
 * may then reveal the bonus, and subscribes to its purchase button.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using MVC;

namespace HardCurrencyShop {
  public class HardCurrencyItemViewPresenter : BaseViewPresenter, IHardCurrencyItemViewPresenter {

    [SerializeField] GameObject              BasePanel;
    [SerializeField] Image                   ItemIcon;
    [SerializeField] Text                    ItemDisplayName;
    [SerializeField] Text                    CurrencyGainedText;
    [SerializeField] GameObject              BonusCurrencyContainer;
    [SerializeField] Text                    BonusCurrencyText;
    [SerializeField] Text                    ItemDescription;
    [SerializeField] Button                  ItemPurchaseButton;
    [SerializeField] Text                    ItemPriceText;
    
    /// <summary>
    /// Hides the bonus block on every init, so a reused card shows no leftover bonus unless
    /// ShowBonus is called after this.
    /// </summary>
    public void InitItem(string Title, Sprite icon, string price, string currencyGained, string description) {
      BonusCurrencyContainer.SetActive(false);
      ItemDisplayName.text = Title;
      ItemIcon.sprite = icon;
      ItemPriceText.text = price;
      CurrencyGainedText.text = currencyGained;
      ItemDescription.text = description;
    }

    public void ShowBonus(string bonus) {
      BonusCurrencyText.text = bonus;
      BonusCurrencyContainer.SetActive(true);
    }
    
    //External event interface:

    public IObservable<Unit> OnPurchaseButtonClicked {
      // Each read wraps the button in a new observable, so each subscription has to be disposed on
      // its own.
      get {
        return ItemPurchaseButton
          .OnClickAsObservable();
      }
    }
  
    /// <summary>
    /// Toggles only BasePanel; the shop view calls this to activate each card it hands out and to
    /// hide pooled cards.
    /// </summary>
    public void SetActive(bool shouldEnable) {
      BasePanel.SetActive (shouldEnable);
    }
  }
}
