/*
 * Shows the maximum customer count as a plain decimal number in a UI Text.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace MaxCustomersWidget
{
    public class MaxCustomersWidgetViewPresenter : BaseViewPresenter, IMaxCustomersWidgetViewPresenter
    {
        [SerializeField] private Text MaxCustomersText;

        public void SetMaxCustomers(int maxCustomers)
        {
            MaxCustomersText.text = maxCustomers.ToString();
        }
    }
}
