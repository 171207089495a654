// Stand-in for UniRx.ReactiveProperty<T> (UniRx): a value that sends its current value to each new subscriber and every change after.
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// Setting a value equal to the current one sends nothing. Json.NET sees only <see cref="Value"/>,
    /// so a save holds the plain value.
    /// </summary>
    public partial class ReactiveProperty<T> : IObservable<T>
    {
        private readonly System.Reactive.Subjects.Subject<T> _changed = new System.Reactive.Subjects.Subject<T>();
        private T _value;

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue)
        {
            _value = initialValue;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }

                _value = value;
                _changed.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = _changed.Subscribe(observer);
            observer.OnNext(_value);
            return subscription;
        }

        public override string ToString()
        {
            return _value == null ? "(null)" : _value.ToString();
        }
    }
}
