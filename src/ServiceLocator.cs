/*
 * Services live in one list in the order they were registered, and a lookup returns the first one
 * that can be cast to the requested type. InitServices and LateInitServices walk that list sorted
 * by ServiceInitializationOrder, and flags on each entry make Init and LateInit run at most once
 * per registration. A service registered after either pass has run is caught up at once. Ticks,
 * pause, quit and teardown loop over a copy of the list, so a callback can register or unregister
 * services without breaking the loop. DestroyServices empties the list and resets both passes, so
 * a later lifecycle starts from scratch.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// Holds the game's services, looked up by any class or interface they are assignable to, and
/// drives their lifecycle: Init, LateInit, ticks, app pause and quit, and teardown.
/// </summary>
public class ServiceLocator : Singleton<ServiceLocator>
{
    /// <summary>
    /// Pairs a service with its order and with flags recording whether Init and LateInit have
    /// already been called for this registration.
    /// </summary>
    private class Entry
    {
        public object Service;
        public ServiceInitializationOrder Order;
        public bool Initialized;
        public bool LateInitialized;
    }

    /// <summary>
    /// GetService scans this list front to back, so when two registered services match a type, the
    /// one registered earlier wins.
    /// </summary>
    private readonly List<Entry> _services = new List<Entry>();
    /// <summary>
    /// Each registered service is pushed here, unfiltered, and OnServiceRegistered narrows it by
    /// type.
    /// </summary>
    private readonly Subject<object> _registered = new Subject<object>();
    /// <summary>
    /// Set by InitServices and cleared by DestroyServices; while it is set, RegisterService
    /// initialises new entries itself.
    /// </summary>
    private bool _initRan;
    private bool _lateInitRan;

    public void RegisterService<T>(T service, ServiceInitializationOrder order = 0, bool MonoBehaviour = true)
    {
        // Registering the same object twice makes two entries, and each entry gets its own Init
        // and LateInit.
        var entry = new Entry { Service = service, Order = order };
        _services.Add(entry);
        // Subscribers are told before the catch-up Init below, so they may see a service that is
        // not yet initialised.
        _registered.OnNext(service);

        // Services registered after the lifecycle started (installers register in Start) still get it.
        if (_initRan)
        {
            Initialize(entry);
        }
        // When both passes have run, Init comes before LateInit for the new entry, the same order
        // the passes use.
        if (_lateInitRan)
        {
            LateInitialize(entry);
        }
    }

    public void UnregisterService<T>()
    {
        // Removes every entry assignable to T, not just the first one, and calls no teardown on
        // them.
        _services.RemoveAll(e => e.Service is T);
    }

    public void UnregisterService(object service)
    {
        // Matches by reference, so only this exact instance is removed, even if other services
        // share its type.
        _services.RemoveAll(e => ReferenceEquals(e.Service, service));
    }

    public T GetService<T>()
    {
        foreach (var entry in _services)
        {
            if (entry.Service is T service)
            {
                return service;
            }
        }
        // Nothing matched: null for reference types, zero or empty for value types.
        return default(T);
    }

    /// <summary>
    /// Emits the service at once if it is already registered, and every later registration of it.
    /// </summary>
    public IObservable<T> OnServiceRegistered<T>()
    {
        var later = _registered.Where(s => s is T).Select(s => (T)s);
        var current = GetService<T>();
        // Only the first match is replayed at subscription. When nothing matches yet, only future
        // registrations are emitted.
        return current == null ? later : later.StartWith(current);
    }

    public void InitServices()
    {
        _initRan = true;
        // Ascending order, so BeforePlayerLevelInit (-1) services get Init before Default (0)
        // ones.
        foreach (var entry in Ordered())
        {
            Initialize(entry);
        }
    }

    public void LateInitServices()
    {
        _lateInitRan = true;
        foreach (var entry in Ordered())
        {
            LateInitialize(entry);
        }
    }

    public void TickServices(float deltaTime, float unscaledDeltaTime)
    {
        // Iterates over a snapshot. A service with both tick interfaces gets Tick before
        // TickUnscaled.
        foreach (var entry in _services.ToArray())
        {
            (entry.Service as ITickable)?.Tick(deltaTime);
            (entry.Service as ITickableUnscaled)?.TickUnscaled(unscaledDeltaTime);
        }
    }

    public void OnAppPauseServices(bool pause)
    {
        foreach (var entry in _services.ToArray())
        {
            (entry.Service as IAppPause)?.OnAppPause(pause);
        }
    }

    public void AppQuitServices()
    {
        foreach (var entry in _services.ToArray())
        {
            (entry.Service as IAppQuit)?.OnAppQuit();
        }
        // Called only after every IAppQuit service has been notified.
        Application.Quit();
    }

    public void DestroyServices()
    {
        foreach (var entry in _services.ToArray())
        {
            (entry.Service as IDestroyable)?.Destroy();
        }
        _services.Clear();
        _initRan = false;
        // With the flags reset, services registered from now on wait for the next InitServices
        // instead of being initialised at once.
        _lateInitRan = false;
    }

    private Entry[] Ordered()
    {
        // OrderBy is a stable sort, so services with equal order keep their registration order.
        return _services.OrderBy(e => e.Order).ToArray();
    }

    private static void Initialize(Entry entry)
    {
        if (entry.Initialized)
        {
            return;
        }
        // The flag is set before Init runs. An Init that throws still counts as done, and a nested
        // InitServices call will not run it again.
        entry.Initialized = true;
        (entry.Service as IInitializable)?.Init();
    }

    private static void LateInitialize(Entry entry)
    {
        if (entry.LateInitialized)
        {
            return;
        }
        entry.LateInitialized = true;
        (entry.Service as ILateInitializable)?.LateInit();
    }
}
