/*
 * Service that exposes the selected regular as a ReactiveProperty, so views can observe selection
 * changes.
 */
using UniRx;

namespace RegularCustomerSelectionWidget
{
    public interface IRegularCustomerSelectionWidgetController : IService
    {
        ReactiveProperty<IRegularCustomerModel> SelectedRegular { get; }
    }
}
