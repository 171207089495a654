using UniRx;

public partial class WindowService : IDestroyable
{
	/// <summary>
	/// One open state per window type (None has none). Opening one of the exclusive windows closes
	/// the other exclusive ones.
	/// </summary>
	void PopulateReactiveProperties()
	{
		foreach (WindowType windowType in Enum.GetValues(typeof(WindowType)))
		{
			if (windowType != WindowType.None)
			{
				_allWindows[windowType] = new ReactiveProperty<bool>(false);
			}
		}

		foreach (var windowType in _xorWindows)
		{
			var opened = windowType;
			_allWindows[opened].Where(open => open).Subscribe(_ =>
			{
				foreach (var other in _xorWindows)
				{
					if (other != opened)
					{
						_allWindows[other].Value = false;
					}
				}
			}).AddTo(_disposables);
		}
	}
}
