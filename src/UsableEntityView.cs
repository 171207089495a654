/*
 * Tracks who is using or has reserved a piece of equipment, and passes that state on to the rest
 * of the game. A customer calls StartUsing, and its usage countdown is forwarded through TimeLeft.
 * FinishedUsing then sends -1 and drops that subscription, while UsedEquipment raises OnUsed.
 * Regular customers reserve the entity first, and IsAvailable is true only with no current user
 * and no reservations. Clicking the entity while a regular is selected queues it for that regular.
 * Awake creates the subjects and list before Start looks up the services, and entry points are
 * read from the Root child on first request.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using EntitySelection;
using Random = UnityEngine.Random;

public class UsableEntityView : MonoBehaviour, IUsableEntityView, IClickable, IInputModule {
    [SerializeField] protected Transform SpawnFylingTextPos;

    [SerializeField] [ReadOnly] protected ICustomer _currentCustomer;

    /// <summary>
    /// Reservations in arrival order; only the first entry may join a queue, as checked in
    /// CanBeAddedToRegularQueue.
    /// </summary>
    [SerializeField] [ReadOnly] protected List<RegularCustomer> _reservedForRegular;

    private Subject<Unit>          _onUsedSubject;
    protected IEntitySelectionService _selectionService;
    protected IFloorService        _floorService;
    protected Gym                  _gym;
    protected IFlyingTextService   _flyingTextService;
    protected ISettingsService     _settingsService;
    protected DecorationsSettings  _decorationSettings;
    protected IAnalyticsService    _analytics;
    protected IVFXService          _vfxService;

    private Subject<float>     _timeLeftSubject;
    /// <summary>
    /// Holds the current customer's countdown subscription; FinishedUsing clears it so the old
    /// customer's countdown stops reaching TimeLeft.
    /// </summary>
    private CompositeDisposable _disposables;

    /// <summary>
    /// Null until the first GetEntryPoint call, then filled once by ExtractEntryPoints and reused.
    /// </summary>
    private List<EntryPoint> _entryPoints;

    public IObservable<Unit> OnUsed()
        => _onUsedSubject;

    public bool InUse =>
        _currentCustomer != null;

    public bool IsAvailable =>
        InUse == false && _reservedForRegular.Count == 0;

    public virtual bool CanBeSelectedForUse(RegularCustomer regular) {
        return true;
    }

    public virtual bool CanBeAddedToRegularQueue(RegularCustomer regular) {
        if (regular == null) return false;
        // Only the earliest reserver may queue: with reservations [A, B], A passes and B is
        // refused, and with no reservations any non-null regular passes.
        if (_reservedForRegular.Count > 0 && regular != _reservedForRegular[0]) return false;
        return true;
    }


    public virtual void UsedEquipment() {
        _onUsedSubject.OnNext(Unit.Default);

        // The customer may already be gone here, so the log falls back to a placeholder name.
        Debug.LogFormat("#EntityUse# [{0}] {1} FinishedUsing", Equipment.Name, _currentCustomer != null ? _currentCustomer.Name : "Despawned Customer");
    }
    
    public IObservable<float> TimeLeft =>
        _timeLeftSubject;

    #region IEntitySelectable

    /// <summary>
    /// Reads the entity from the sibling EntityView on each access; the explicit cast throws if
    /// that entity is some other type.
    /// </summary>
    public Equipment Equipment => (Equipment) GetComponent<EntityView>().Entity;

    public InputModulePriority Priority => InputModulePriority.UseEntity;

    public GameObject GetGameObject() => gameObject;

    /// <summary>
    /// Returns false, leaving the click unhandled, when no regular is selected; otherwise plays the
    /// use effect here, enqueues this entity on the selected regular's command executor and returns
    /// true.
    /// </summary>
    public bool OnClick(Ray ray) {
        if (_selectionService.SelectedRegularCustomer == null) return false;

        _vfxService.Play(VFX.UseEntity, transform.position);
        _selectionService.SelectedRegularCustomer.RegularCommandExecutor.EnqueueEntityUse(this);

        return true;
    }

    #endregion

    #region IUsableEntity

    /// <summary>
    /// The customer holds the entity until FinishedUsing; its countdown is handed on as TimeLeft.
    /// </summary>
    public void StartUsing(ICustomer customer) {
        _currentCustomer = customer;
        // The subscription goes into _disposables, which only FinishedUsing clears.
        customer.StateEquipmentUse.UsageCountdown.Subscribe(UpdateTimeLeft).AddTo(_disposables);
    }

    public void FinishedUsing() {
        // -1 tells TimeLeft listeners that no countdown is running; it is sent before the
        // subscription is dropped.
        _timeLeftSubject.OnNext(-1);
        _currentCustomer = null;
        _disposables.Clear();
    }

    public void Reserve(RegularCustomer regular) {
        Debug.LogFormat("#EntityUse# [{0}] {1} Reserved", Equipment.Name, regular.Name);
        // Duplicates are not checked, so one regular can hold several entries, and each
        // ClearReservation call removes one.
        _reservedForRegular.Add(regular);
    }

    public void ClearReservation(RegularCustomer regular) {
        // Removes only the first matching entry and stops; a regular not in the list leaves it
        // unchanged.
        for (var i = 0; i < _reservedForRegular.Count; i++) {
            if (_reservedForRegular[i] != regular) continue;

            Debug.LogFormat("#EntityUse# [{0}] {1} Cleared reservation", Equipment.Name, regular.Name);
            _reservedForRegular.RemoveAt(i);
            break;
        }
    }

    public EntryPoint GetEntryPoint(Vector3 customerPosition) {
        if (_entryPoints == null) ExtractEntryPoints();

        // Picks the nearest point by squared distance, which sorts the same as true distance
        // without a square root: distances 2 and 3 give 4 and 9, so the first wins. OrderBy is
        // stable, so ties keep list order.
        return _entryPoints.OrderBy(e => (e.Transform.position - customerPosition).sqrMagnitude).FirstOrDefault();
    }

    public void TriggerStraddle() {
        var vAnimator = GetComponent<EntityView>().VisualAnimator;
        if (vAnimator != null) {
            vAnimator.SetBool("InUse", true);
        }
    }

    public void TriggerFinishUse() {
        var vAnimator = GetComponent<EntityView>().VisualAnimator;
        if (vAnimator != null) {
            vAnimator.SetBool("InUse", false);
        }
    }

    public Vector3 GetFlyingTextPoint() {
        return SpawnFylingTextPos.position;
    }

    #endregion

    /// <summary>
    /// Unity runs every Awake before any Start, so creating these here lets other objects subscribe
    /// or call Reserve from their own Start.
    /// </summary>
    protected virtual void Awake() {
        _onUsedSubject = new Subject<Unit>();
        _reservedForRegular = new List<RegularCustomer>();
        _timeLeftSubject = new Subject<float>();
        _disposables = new CompositeDisposable();
    }

    protected virtual void Start() {
        var services = Singleton<ServiceLocator>.Instance;
        _selectionService = services.GetService<IEntitySelectionService>();
        _gym = services.GetService<Gym>();
        _settingsService = services.GetService<ISettingsService>();
        _floorService = services.GetService<IFloorService>();
        _flyingTextService = services.GetService<IFlyingTextService>();
        _analytics = services.GetService<IAnalyticsService>();
        _vfxService = services.GetService<IVFXService>();

        // Depends on _settingsService, so it must stay after that lookup.
        _decorationSettings = _settingsService.Load<DecorationsSettings>();
    }

    private void ExtractEntryPoints() {
        _entryPoints = new List<EntryPoint>();

        var root = transform.xFindChild("Root");
        // Without a Root child, the entity's own transform becomes the single entry point, with an
        // empty name.
        if (root == null) {
            _entryPoints.Add(new EntryPoint {
                Transform = transform,
                Name      = string.Empty,
            });
        } else {
            for (var i = 0; i < root.childCount; i++) {
                var child = root.GetChild(i);
                // Only direct children of Root whose names contain EntryPoint are used.
                if (!child.name.Contains("EntryPoint")) continue;

                var point = new EntryPoint {
                    Transform = child,
                };

                // The name is the text after the first underscore, so EntryPoint_Left_2 gives
                // Left; a name with no underscore leaves Name null.
                var name = child.name.Split('_');
                if (name.Length > 1) {
                    point.Name = name[1];
                }
                
                _entryPoints.Add(point);
            }
        }
    }

    private void UpdateTimeLeft(float countdown) {
        _timeLeftSubject.OnNext(countdown);
    }
}
