// Stand-in for UniRx.CompositeDisposable (UniRx): a bag of subscriptions disposed together, on System.Reactive's CompositeDisposable.
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// Clear disposes what it holds and stays usable; after Dispose, anything added is disposed at once.
    /// </summary>
    public partial class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        private readonly System.Reactive.Disposables.CompositeDisposable _inner = new System.Reactive.Disposables.CompositeDisposable();

        public int Count
        {
            get { return _inner.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(IDisposable item)
        {
            _inner.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            return _inner.Remove(item);
        }

        public void Clear()
        {
            _inner.Clear();
        }

        public bool Contains(IDisposable item)
        {
            return _inner.Contains(item);
        }

        public void CopyTo(IDisposable[] array, int arrayIndex)
        {
            _inner.CopyTo(array, arrayIndex);
        }

        public void Dispose()
        {
            _inner.Dispose();
        }

        public IEnumerator<IDisposable> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _inner.GetEnumerator();
        }
    }
}
