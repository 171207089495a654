// Stand-in for UniRx.ReactiveCollection<T> and its event types (UniRx): a list that reports additions, removals and count changes.
using System.Collections.ObjectModel;

namespace UniRx
{
    public partial class ReactiveCollection<T> : Collection<T>
    {
        /// <summary>
        /// Replacing an item through the indexer reports nothing in this stub, since SetItem is not
        /// overridden; UniRx's ReactiveCollection reports it through ObserveReplace.
        /// </summary>
        private readonly System.Reactive.Subjects.Subject<CollectionAddEvent<T>> _added = new System.Reactive.Subjects.Subject<CollectionAddEvent<T>>();
        private readonly System.Reactive.Subjects.Subject<CollectionRemoveEvent<T>> _removed = new System.Reactive.Subjects.Subject<CollectionRemoveEvent<T>>();
        private readonly System.Reactive.Subjects.Subject<int> _countChanged = new System.Reactive.Subjects.Subject<int>();

        public IObservable<CollectionAddEvent<T>> ObserveAdd()
        {
            return _added;
        }

        public IObservable<CollectionRemoveEvent<T>> ObserveRemove()
        {
            return _removed;
        }

        /// <summary>
        /// With notifyCurrentCount each subscriber first gets the count at the time it subscribes.
        /// </summary>
        public IObservable<int> ObserveCountChanged(bool notifyCurrentCount = false)
        {
            if (!notifyCurrentCount)
            {
                return _countChanged;
            }

            return System.Reactive.Linq.Observable.Defer(() => System.Reactive.Linq.Observable.StartWith(_countChanged, Count));
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _added.OnNext(new CollectionAddEvent<T>(index, item));
            _countChanged.OnNext(Count);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            _removed.OnNext(new CollectionRemoveEvent<T>(index, item));
            _countChanged.OnNext(Count);
        }

        /// <summary>
        /// Clearing reports no removals, only the new count (when there was anything to clear).
        /// </summary>
        protected override void ClearItems()
        {
            var countBefore = Count;
            base.ClearItems();
            if (countBefore > 0)
            {
                _countChanged.OnNext(Count);
            }
        }
    }

    public partial struct CollectionAddEvent<T>
    {
        public CollectionAddEvent(int index, T value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; private set; }
        public T Value { get; private set; }

        public override string ToString()
        {
            return "Index:" + Index + " Value:" + Value;
        }
    }

    public partial struct CollectionRemoveEvent<T>
    {
        public CollectionRemoveEvent(int index, T value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; private set; }
        public T Value { get; private set; }

        public override string ToString()
        {
            return "Index:" + Index + " Value:" + Value;
        }
    }
}
