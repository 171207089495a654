/*
 * Pushes the maximum customer count from the model into the view, once at construction and again
 * on every change.
 */
using UniRx;

namespace MaxCustomersWidget
{
    public class MaxCustomersWidgetController
    {
        public MaxCustomersWidgetController(MaxCustomersWidgetViewPresenter viewPresenter)
        {
            var model = new MaxCustomersWidgetModel();
            // StartWith sends the current value first, so the text is filled without waiting for a
            // change.
            model.MaxCustomers.StartWith(model.MaxCustomers.Value).Subscribe(maxCustomers =>
            {
                viewPresenter.SetMaxCustomers(maxCustomers);
            });
        }
    }
}
