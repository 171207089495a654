/*
 * Lets the player pick up a placed entity by holding the pointer on it. OnHoldStarted arms a timer
 * unless the entity is in use or the entity placer window is open. Update advances the timer in
 * unscaled time only while armed and at or above the configured player level. OnHoldStationary
 * shows a progress widget once the first delay has passed, and hands the entity to the placer
 * service when the fill goes past 1. Moving the pointer or ending the hold resets the state.
 */
using UnityEngine;


[RequireComponent(typeof(EntityView))]
public class PickupableEntity : MonoBehaviour, IHoldPointerStationary, IHoldPointerDown, IInputModule
{
	/// <summary>
	/// Passed on to the placer service when the entity is picked up.
	/// </summary>
	[SerializeField] private bool CannotBeDeleted;

	[Header("Config")]
	[SerializeField] private float HoldTimeBeforeWidgetShows = 0.25f;
	[SerializeField] private float HoldTimeForReplacement = 0.65f;

	[Header("Prefabs")]
	[SerializeField] private GameObject PickupEntityWidgetPrefab;

	private IEntityPlacerService _entityPlacerService;
	private IVisitDirectorService _visitDirector;
	private IWindowService _windowService;
	private ILevelXPService _levelXPService;
	private PlacementSettings _placementSettings;

	EntityView _entityView;
	GymEquipmentView _gymView;
	FurnitureView _furnView;

	/// <summary>
	/// Static, so every pickupable entity shares one widget. It is created on first use.
	/// </summary>
	static PickupEntityWidget _widget;

	private float _timer;
	private bool _loading;


	public InputModulePriority Priority
	{
		get { return InputModulePriority.PickUpEntity; }
	}

	void Awake()
	{
		_entityView = GetComponent<EntityView>();
		_gymView = GetComponent<GymEquipmentView>();
		_furnView = GetComponent<FurnitureView>();
	}

	void Start()
	{
		var serviceLocator = Singleton<ServiceLocator>.Instance;

		_entityPlacerService = serviceLocator.GetService<IEntityPlacerService>();
		_visitDirector = serviceLocator.GetService<IVisitDirectorService>();
		_windowService = serviceLocator.GetService<IWindowService>();
		_levelXPService = serviceLocator.GetService<ILevelXPService>();
		_placementSettings = serviceLocator.GetService<ISettingsService>().Load<PlacementSettings>();
	}
	
	void Update()
	{
		// Below the required level the timer stays at zero, so the widget never appears.
		if (!_loading 
			|| _levelXPService.Level.Value < _placementSettings.BlockEntityPickupUnderLevel)
		{
			return;
		}

		_timer += Time.unscaledDeltaTime;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public bool OnHoldStarted(Vector2 mousePos)
	{
		if (IsInUse() || _windowService.GetWindowStatus(WindowType.EntityPlacer).Value)
		{
			return false;
		}
		else
		{
			_timer = 0;
			_loading = true;
			return true;
		}
	}

	public void OnHoldStationary()
	{
		if (!_loading)
		{
			return;
		}

		if (_timer < HoldTimeBeforeWidgetShows)
		{
			return;
		}

		if (IsInUse())
		{
			HideWidget();
			return;
		}

		if (_widget == null)
		{
			CreateWidget();
		}

		// With the defaults of 0.25 and 0.65, a timer of 0.575 gives (0.575 - 0.25) / 0.65 = 0.5.
		// Pickup happens once the timer passes 0.9.
		float fill = (_timer - HoldTimeBeforeWidgetShows) / HoldTimeForReplacement;
		_widget.SetFill(fill);

		if (!_widget.gameObject.activeSelf && fill >= 0)
		{
			// Moves the widget over the entity on x and z and keeps its own height.
			var posOnMap = _widget.transform.localPosition;
			posOnMap.x = transform.position.x;
			posOnMap.z = transform.position.z;

			_widget.transform.localPosition = posOnMap;

			_widget.gameObject.SetActive(true);
		}

		if (fill > 1)
		{
			// HideWidget clears _loading, so further stationary calls return early until a new
			// hold starts.
			HideWidget();

			_entityPlacerService.PlaceEntity(_entityView.Entity, _entityView, CannotBeDeleted);
		}
	}

	public void OnStationaryToMoving()
	{
		HideWidget();
	}

	public bool OnHoldEnded()
	{
		if (_loading)
		{
			HideWidget();
		}

		// Always returns false, whether or not a hold was in progress.
		return false;
	}

	void CreateWidget()
	{
		var go = Instantiate(PickupEntityWidgetPrefab, UIPositioner.WorldUIPositioner);
		_widget = go.GetComponent<PickupEntityWidget>();

		go.SetActive(false);
	}

	void HideWidget()
	{
		_loading = false;

		if (_widget)
		{
			_widget.SetFill(0);
			_widget.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A gym equipment view is checked before a furniture view. An entity with neither is never in
	/// use.
	/// </summary>
	bool IsInUse()
	{
		if (_gymView)
		{
			return !_gymView.IsAvailable;
		}

		if (_furnView)
		{
			return !_furnView.IsAvailable;
		}

		return false;
	}
}
