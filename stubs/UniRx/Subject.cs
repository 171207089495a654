// Stand-in for UniRx.Subject<T> and UniRx.ISubject<T> (UniRx): a stream the owner pushes values into, on System.Reactive's Subject.
namespace UniRx
{
    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    public partial class Subject<T> : ISubject<T>
    {
        private readonly System.Reactive.Subjects.Subject<T> _inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value)
        {
            _inner.OnNext(value);
        }

        public void OnError(Exception error)
        {
            _inner.OnError(error);
        }

        public void OnCompleted()
        {
            _inner.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return _inner.Subscribe(observer);
        }
    }
}
