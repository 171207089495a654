/*
 * Wraps one regular customer for the selection widget and exposes its name, portrait, stats
 * stream, tasks and a list of command view models. The constructor gets the selection and photo
 * services from the service locator, builds the command list once, and then subscribes to the
 * count of the customer's command collection. Each count change rebuilds `Commands` and then
 * signals `OnCommandsChanged`. `Dispose` drops that count subscription.
 */
using System.Collections.Generic;
using System.Linq;
using EntitySelection;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public class RegularCustomerModel : IRegularCustomerModel
    {
        private readonly RegularCustomer _regularCustomer;
        private readonly CompositeDisposable _disposables;
        private readonly Subject<Unit> _commandsListChangedSubject;
        private readonly IEntitySelectionService _selectionService;
        private readonly IPhotoStudioService _photoStudio;

        public RegularCustomerModel(RegularCustomer regularCustomer)
        {
            _regularCustomer = regularCustomer;
            _disposables = new CompositeDisposable();
            _commandsListChangedSubject = new Subject<Unit>();
            _selectionService = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionService>();
            _photoStudio = Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>();

            UpdateList();
            // Enqueued, popped and cancelled commands rebuild the list.
            _regularCustomer.Commands.ObserveCountChanged().Subscribe(_ => UpdateList()).AddTo(_disposables);
        }

        public RegularCustomer RegularCustomer
        {
            get { return _regularCustomer; }
        }

        public string Name
        {
            get { return _regularCustomer.Name; }
        }

        public IObservable<Sprite> Portrait
        {
            get { return _photoStudio.GetSpriteFor(_regularCustomer.State.CharacterVisualData, _regularCustomer.CustomerSex, Name); }
        }

        public IObservable<RegularStats> Stats
        {
            // Emits the current stats first, then the same `Stats` object again on every
            // `OnChanged`, so subscribers always receive that one reference.
            get { return _regularCustomer.Stats.OnChanged.Select(_ => _regularCustomer.Stats).StartWith(_regularCustomer.Stats); }
        }

        public List<ICustomerCommandModel> Commands { get; private set; }

        public IObservable<Unit> OnCommandsChanged
        {
            // Each subscriber gets an immediate `Unit` before any rebuild signals, so it can
            // render the list as soon as it subscribes.
            get { return _commandsListChangedSubject.StartWith(Unit.Default); }
        }

        public void Deselect()
        {
            _selectionService.SelectedRegularCustomer = null;
        }

        public void CancelCommand(int commandIndex)
        {
            // The cast holds because `UpdateList` only puts `CustomerCommandModel` instances in
            // the list. The index refers to the current `Commands` list, and an index outside it
            // throws `ArgumentOutOfRangeException`.
            CustomerCommand cmd = ((CustomerCommandModel)Commands[commandIndex]).Command;
            _regularCustomer.RegularCommandExecutor.CancelCommand(cmd);
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }

        public void Retire()
        {
            IVisitDirectorService visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
            visitDirector.RetireRegular(_regularCustomer.Name);
        }

        public List<CustomerTask> Tasks
        {
            get { return _regularCustomer.Tasks; }
        }

        public bool IsCurrentTask(CustomerTask task)
        {
            // Compares by reference with the customer's next task.
            return _regularCustomer.GetNextTask() == task;
        }

        public IObservable<Unit> OnAnimateTaskArrow()
        {
            // Only wrong-task and sad-face bubbles pass the filter, and the bubble data is dropped
            // in favour of `Unit`.
            return _regularCustomer.ComicsBubble.OnComicBubbleShown().Where(bubleData => bubleData.Type == ComicsBubbleType.WrongCustomerTask || bubleData.Type == ComicsBubbleType.SadFace).Select(_ => Unit.Default);
        }

        private void UpdateList()
        {
            // `ToList` assigns a new list instance, so code still holding the previous list does
            // not see the change. The signal is sent after the assignment so that subscribers read
            // the new list.
            Commands = _regularCustomer.Commands.Select(cmd => (ICustomerCommandModel)new CustomerCommandModel(cmd, _regularCustomer)).ToList();
            _commandsListChangedSubject.OnNext(Unit.Default);
        }
    }
}
