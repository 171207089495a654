/*
 * View contract for the regular selection widget, which is shown by Open and hidden by Close.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace RegularCustomerSelectionWidget
{
    public interface IRegularCustomerSelectionWidgetViewPresenter : MVC.IBaseViewPresenter
    {
        void Open();
        void Close();
    }
}
