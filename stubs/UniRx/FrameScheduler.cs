// Stand-in for UniRx's main-thread schedulers (UniRx Scheduler.MainThread...): an IScheduler whose clock the frame loop advances.
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Work runs on the frame loop's thread when its due time is reached. Work scheduled during a
    /// step (even with no delay) waits for the next step, so a zero-delay reschedule cannot spin.
    /// Other threads may schedule work (ObserveOnMainThread, web results). An exception thrown by
    /// one piece of work is logged and the others still run.
    /// </summary>
    internal sealed class FrameScheduler : IScheduler
    {
        private sealed class Item
        {
            public TimeSpan Due;
            public long Order;
            public Action Run;
        }

        private static readonly DateTimeOffset Origin = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        private readonly object _gate = new object();
        private readonly List<Item> _items = new List<Item>();
        private double _seconds;
        private TimeSpan _clock;
        private long _nextOrder;

        public DateTimeOffset Now
        {
            get
            {
                lock (_gate)
                {
                    return Origin + _clock;
                }
            }
        }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, TimeSpan.Zero, action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, dueTime - Now, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var result = new SingleAssignmentDisposable();
            var item = new Item();
            item.Run = () =>
            {
                if (!result.IsDisposed)
                {
                    result.Disposable = action(this, state);
                }
            };

            lock (_gate)
            {
                item.Due = _clock + (dueTime > TimeSpan.Zero ? dueTime : TimeSpan.Zero);
                item.Order = _nextOrder++;
                _items.Add(item);
            }

            return Disposable.Create(() =>
            {
                lock (_gate)
                {
                    _items.Remove(item);
                }

                result.Dispose();
            });
        }

        /// <summary>
        /// Advances the clock and runs, in due-time order, the work that was waiting and is now due.
        /// </summary>
        internal void Step(float seconds)
        {
            long lastOrder;
            lock (_gate)
            {
                _seconds += seconds;
                _clock = TimeSpan.FromTicks((long)Math.Round(_seconds * TimeSpan.TicksPerSecond));
                lastOrder = _nextOrder;
            }

            while (true)
            {
                Item next = null;
                lock (_gate)
                {
                    foreach (var item in _items)
                    {
                        if (item.Due <= _clock && item.Order < lastOrder
                            && (next == null || item.Due < next.Due || (item.Due == next.Due && item.Order < next.Order)))
                        {
                            next = item;
                        }
                    }

                    if (next == null)
                    {
                        return;
                    }

                    _items.Remove(next);
                }

                try
                {
                    next.Run();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal void Clear()
        {
            lock (_gate)
            {
                _items.Clear();
                _seconds = 0;
                _clock = TimeSpan.Zero;
            }
        }
    }
}
