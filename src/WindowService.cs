/*
 * Keeps a reactive open flag for each window type. It can open or close one window, open one while
 * closing the rest, or stream open events. Lookups index the dictionary directly, so a type with
 * no entry throws KeyNotFoundException, as every lookup does after Destroy clears it.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;

public partial class WindowService : IWindowService
{
#region Fields

	readonly Dictionary<WindowType, ReactiveProperty<bool>> _allWindows;
	readonly List<WindowType> _xorWindows;

	readonly CompositeDisposable _disposables;

#endregion

	public WindowService()
	{
		_allWindows = new Dictionary<WindowType, ReactiveProperty<bool>>();

		_disposables = new CompositeDisposable();

		_xorWindows =  new List<WindowType>
		{
			WindowType.Shop,
			WindowType.Tournament,
			WindowType.Headhunter,
			WindowType.RegularShop,
			WindowType.RegularSelect,
			WindowType.RegularSelectButton,
            WindowType.EntitySelect,
            WindowType.EntityPlacer,
            WindowType.RoomPlacer,
            WindowType.Ascension,
            WindowType.PlayerTasks,
			WindowType.GymProfile
		};

		PopulateReactiveProperties();
	}

	public void Destroy()
	{
		_allWindows.Clear();

		_disposables.Dispose();
	}

	#region IWindowService implementation

    public ReactiveProperty<bool> GetWindowStatus(WindowType windowType)
    {
        return _allWindows[windowType];
    }

	public void OpenWindowAndCloseAllOthers(WindowType windowType)
	{
		foreach (var window in _allWindows)
		{
			// Every tracked window is assigned. For example, opening Shop while Tournament is open
			// sets Shop true and Tournament false.
			window.Value.Value = window.Key == windowType;
		}
	}

    public void OpenSpecificWindow(WindowType windowType)
    {
        _allWindows[windowType].Value = true;
    }

    public void CloseSpecificWindow(WindowType windowType)
    {
        _allWindows[windowType].Value = false;
    }

    public IObservable<WindowType> OnWindowOpened()
    {
        // Each flag maps its true values to its own key. Because ReactiveProperty replays its
        // current value, a new subscriber immediately receives the keys of windows already open.
        var observables = _allWindows.Select(kvp => kvp.Value.Where(open => open).Select(_ => kvp.Key));
        return observables.Merge();
    }

	#endregion
}
