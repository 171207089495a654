// Stand-in for UniRx.Observable (UniRx): the factories and operators the game calls, handed on to System.Reactive.Linq.Observable.
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>
    /// Time-based operators run on <see cref="Scheduler.MainThread"/> unless given a scheduler;
    /// frame-based ones (EveryUpdate, DelayFrame) count the frame loop's steps.
    /// </summary>
    public static partial class Observable
    {
        public static IObservable<T> Return<T>(T value)
        {
            return Rx.Return(value);
        }

        public static IObservable<Unit> ReturnUnit()
        {
            return Rx.Return(Unit.Default);
        }

        /// <summary>
        /// Runs the function once, on the frame loop at its next step (UniRx uses a worker thread;
        /// here the work stays in step with the frames so runs repeat exactly). The result is kept
        /// for late subscribers.
        /// </summary>
        public static IObservable<T> Start<T>(Func<T> function)
        {
            return Rx.Start(function, Scheduler.MainThread);
        }

        public static IObservable<Unit> Start(Action action)
        {
            return Rx.Select(Rx.Start(action, Scheduler.MainThread), _ => Unit.Default);
        }

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources)
        {
            return Rx.Merge(sources);
        }

        public static IObservable<T> Merge<T>(this IEnumerable<IObservable<T>> sources)
        {
            return Rx.Merge(sources);
        }

        public static IObservable<TResult> CombineLatest<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TResult> selector)
        {
            return Rx.CombineLatest(left, right, selector);
        }

        public static IObservable<IList<T>> CombineLatest<T>(this IEnumerable<IObservable<T>> sources)
        {
            return Rx.CombineLatest(sources);
        }

        public static IObservable<TEventArgs> FromEvent<TDelegate, TEventArgs>(Func<Action<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
        {
            return Rx.FromEvent(conversion, addHandler, removeHandler, ImmediateScheduler.Instance);
        }

        /// <summary>
        /// Sends the frame number (0, 1, 2 ...) at every step after subscribing.
        /// </summary>
        public static IObservable<long> EveryUpdate()
        {
            return Rx.Create<long>(observer =>
            {
                long count = 0;
                return FrameLoop.EveryFrame(() => observer.OnNext(count++));
            });
        }

        public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler)
        {
            return Rx.Interval(period, scheduler);
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return Rx.Select(source, selector);
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.Where(source, predicate);
        }

        public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector)
        {
            return Rx.SelectMany(source, selector);
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return Rx.Take(source, count);
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return Rx.Skip(source, count);
        }

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value)
        {
            return Rx.StartWith(source, value);
        }

        /// <summary>
        /// The first value is made by the factory when each subscriber subscribes.
        /// </summary>
        public static IObservable<T> StartWith<T>(this IObservable<T> source, Func<T> valueFactory)
        {
            return Rx.Defer(() => Rx.StartWith(source, valueFactory()));
        }

        public static IObservable<T> StartWith<T>(this IObservable<T> source, params T[] values)
        {
            return Rx.StartWith(source, values);
        }

        /// <summary>
        /// Passes on the values of the latest inner sequence only, dropping the one before it.
        /// </summary>
        public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources)
        {
            return Rx.Switch(sources);
        }

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
        {
            return Rx.DistinctUntilChanged(source);
        }

        /// <summary>
        /// Passes a value, then drops the ones that follow until dueTime has passed on
        /// <see cref="Scheduler.MainThread"/>.
        /// </summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Create<T>(observer =>
            {
                var gate = new System.Reactive.Disposables.SerialDisposable();
                var open = true;
                var subscription = source.Subscribe(
                    value =>
                    {
                        if (!open)
                        {
                            return;
                        }

                        open = false;
                        observer.OnNext(value);
                        gate.Disposable = Scheduler.MainThread.Schedule(dueTime, () => open = true);
                    },
                    observer.OnError,
                    observer.OnCompleted);
                return System.Reactive.Disposables.StableCompositeDisposable.Create(subscription, gate);
            });
        }

        /// <summary>
        /// Sends each value, error or completion frameCount frames later than it came.
        /// </summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount)
        {
            return Rx.Create<T>(observer =>
            {
                var pending = new Queue<KeyValuePair<int, Notification<T>>>();
                var frames = FrameLoop.EveryFrame(() =>
                {
                    while (pending.Count > 0 && pending.Peek().Key <= UnityEngine.Time.frameCount)
                    {
                        pending.Dequeue().Value.Accept(observer);
                    }
                });
                var subscription = Rx.Materialize(source).Subscribe(notification =>
                    pending.Enqueue(new KeyValuePair<int, Notification<T>>(UnityEngine.Time.frameCount + frameCount, notification)));
                return System.Reactive.Disposables.StableCompositeDisposable.Create(subscription, frames);
            });
        }

        /// <summary>
        /// Hands values on to the frame loop: they arrive at its next step.
        /// </summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return Rx.ObserveOn(source, Scheduler.MainThread);
        }
    }
}
