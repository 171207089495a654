using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace RegularCustomerSelectionButton
{
    public class RegularCustomerSelectionButtonModel : IModel
    {
        public List<ICustomerModel> Regulars { get; private set; }

        /// <summary>
        /// StartWith makes every new subscriber get an immediate emission, so the controller builds
        /// the slots at once instead of waiting for the first change.
        /// </summary>
        public IObservable<Unit> OnRegularsChanged => _onRegularsChangedSubject.StartWith(Unit.Default);

        private readonly CompositeDisposable _disposables;
        private readonly Subject<Unit> _onRegularsChangedSubject;
        private readonly IVisitDirectorService _visitDirectorService;
        private readonly EntitySelection.IEntitySelectionService _selectionService;

        public void RegularSelected(ICustomerModel regularModel)
        {
            // Only works for models built as CustomerModel; any other ICustomerModel throws on
            // this cast.
            RegularCustomer regularCustomer = ((CustomerModel)regularModel).RegularCustomer;
            _selectionService.SelectedRegularCustomer = regularCustomer;
        }

        public void Dispose()
        {
            _disposables.Clear();
        }

        private void UpdateRegularModels()
        {
            // Wraps every regular in a fresh CustomerModel each time, so model instances are not
            // stable across updates.
            Regulars = _visitDirectorService.RegularCustomers.Select(r => (ICustomerModel)new CustomerModel(r)).ToList();
            _onRegularsChangedSubject.OnNext(Unit.Default);
        }
    }
}
