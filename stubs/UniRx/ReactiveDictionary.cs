// Stand-in for UniRx.ReactiveDictionary<TKey, TValue> and its event types (UniRx): a dictionary that reports added keys and replaced values.
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// Setting an existing key through the indexer reports a replacement, even when the value is
    /// the same; a new key reports an addition.
    /// </summary>
    public partial class ReactiveDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _inner = new Dictionary<TKey, TValue>();
        private readonly System.Reactive.Subjects.Subject<DictionaryAddEvent<TKey, TValue>> _added = new System.Reactive.Subjects.Subject<DictionaryAddEvent<TKey, TValue>>();
        private readonly System.Reactive.Subjects.Subject<DictionaryReplaceEvent<TKey, TValue>> _replaced = new System.Reactive.Subjects.Subject<DictionaryReplaceEvent<TKey, TValue>>();

        public IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd()
        {
            return _added;
        }

        public IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace()
        {
            return _replaced;
        }

        public TValue this[TKey key]
        {
            get { return _inner[key]; }
            set
            {
                TValue oldValue;
                if (_inner.TryGetValue(key, out oldValue))
                {
                    _inner[key] = value;
                    _replaced.OnNext(new DictionaryReplaceEvent<TKey, TValue>(key, oldValue, value));
                }
                else
                {
                    _inner[key] = value;
                    _added.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
                }
            }
        }

        public int Count
        {
            get { return _inner.Count; }
        }

        public ICollection<TKey> Keys
        {
            get { return _inner.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return _inner.Values; }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get { return false; }
        }

        public void Add(TKey key, TValue value)
        {
            _inner.Add(key, value);
            _added.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
        }

        public bool ContainsKey(TKey key)
        {
            return _inner.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _inner.TryGetValue(key, out value);
        }

        public bool Remove(TKey key)
        {
            // Removing a key reports nothing in this stub; UniRx's ReactiveDictionary sends a
            // remove event and the new count.
            return _inner.Remove(key);
        }

        public void Clear()
        {
            // Clearing reports nothing in this stub, unlike UniRx, which sends a reset event and,
            // when anything was removed, the new count.
            _inner.Clear();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)_inner).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)_inner).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // This is also silent here, where UniRx reports the removal as Remove(key) does.
            return ((ICollection<KeyValuePair<TKey, TValue>>)_inner).Remove(item);
        }
    }

    public partial struct DictionaryAddEvent<TKey, TValue>
    {
        public DictionaryAddEvent(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; private set; }
        public TValue Value { get; private set; }

        public override string ToString()
        {
            return "Key:" + Key + " Value:" + Value;
        }
    }

    public partial struct DictionaryReplaceEvent<TKey, TValue>
    {
        public DictionaryReplaceEvent(TKey key, TValue oldValue, TValue newValue)
        {
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public TKey Key { get; private set; }
        public TValue OldValue { get; private set; }
        public TValue NewValue { get; private set; }

        public override string ToString()
        {
            return "Key:" + Key + " OldValue:" + OldValue + " NewValue:" + NewValue;
        }
    }
}
