/*
 * Unity UI view for the currency widget. SetCurrency writes the already formatted string into the
 * serialized Text.
 */
namespace CurrencyWidget
{
    using UnityEngine;
    using MVC;
    using UnityEngine.UI;

    public class CurrencyViewPresenter : BaseViewPresenter, ICurrencyViewPresenter
    {
        [SerializeField]
        private Text CurrencyText;

        public void SetCurrency(string currency)
        {
            CurrencyText.text = currency;
        }
    }
}
