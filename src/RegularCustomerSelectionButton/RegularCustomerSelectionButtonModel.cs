/*
 * Holds the current list of regular-customer wrappers and signals the controller whenever it is
 * rebuilt from the visit director's collection. A count change in that collection triggers the
 * rebuild. A selection goes back out through the entity selection service.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace RegularCustomerSelectionButton
{
    public class RegularCustomerSelectionButtonModel : IModel
    {
        public List<ICustomerModel> Regulars { get; private set; }

        /// <summary>
        /// StartWith gives every subscriber one immediate signal. This is needed because the
        /// constructor's first rebuild fires before anyone subscribes.
        /// </summary>
        public IObservable<Unit> OnRegularsChanged => _onRegularsChangedSubject.StartWith(Unit.Default);

        private readonly CompositeDisposable _disposables;
        private readonly Subject<Unit> _onRegularsChangedSubject;
        private readonly IVisitDirectorService _visitDirectorService;
        private readonly EntitySelection.IEntitySelectionService _selectionService;

        public RegularCustomerSelectionButtonModel()
        {
            _visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
            _selectionService = Singleton<ServiceLocator>.Instance.GetService<EntitySelection.IEntitySelectionService>();
            _onRegularsChangedSubject = new Subject<Unit>();
            _disposables = new CompositeDisposable();

            UpdateRegularModels();
            // Hiring or retiring a regular rebuilds the list.
            _visitDirectorService.RegularCustomers.ObserveCountChanged()
                .Subscribe(_ => UpdateRegularModels())
                .AddTo(_disposables);
        }

        public void RegularSelected(ICustomerModel regularModel)
        {
            // The cast needs a CustomerModel, which is what UpdateRegularModels creates; any other
            // ICustomerModel throws InvalidCastException.
            RegularCustomer regularCustomer = ((CustomerModel)regularModel).RegularCustomer;
            _selectionService.SelectedRegularCustomer = regularCustomer;
        }

        public void Dispose()
        {
            _disposables.Clear();
        }

        private void UpdateRegularModels()
        {
            // Builds a new list of new wrappers each time rather than editing the old one.
            Regulars = _visitDirectorService.RegularCustomers.Select(r => (ICustomerModel)new CustomerModel(r)).ToList();
            _onRegularsChangedSubject.OnNext(Unit.Default);
        }
    }
}
