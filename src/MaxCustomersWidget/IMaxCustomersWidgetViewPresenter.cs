/*
 * Displays the maximum customer count as an integer.
 */
using MVC;

namespace MaxCustomersWidget
{
    public interface IMaxCustomersWidgetViewPresenter : IBaseViewPresenter
    {
        void SetMaxCustomers( int maxCustomers );
    }
}
