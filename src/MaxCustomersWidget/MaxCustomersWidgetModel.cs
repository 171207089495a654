/*
 * Exposes the visit director service's MaxCustomers property itself, not a copy; the service is
 * resolved in the constructor, so it must be registered before the model is built.
 */
using UniRx;

namespace MaxCustomersWidget
{
    public class MaxCustomersWidgetModel
    {
        public ReactiveProperty<int> MaxCustomers => _visitDirectorService.MaxCustomers;

        private IVisitDirectorService _visitDirectorService;

        public MaxCustomersWidgetModel()
        {
            _visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
        }
    }
}
