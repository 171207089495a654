using AI;
using BatteryWidget;
using JetBrains.Annotations;
using MEC;
using UniRx;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

/// <summary>
/// Scene component for one visitor. Position and Rotation read and write the object's transform
/// directly.
/// </summary>
public class Customer : MonoBehaviour, ICustomer, IPhysical, ICustomerInitialSettings
{
    [Header("References")] [SerializeField] private SpeedUpInputModule SpeedUpButton;
    [SerializeField] private BatteryWidgetInstaller BatteryWidgetInstaller;
    [SerializeField] private Transform VisualTransform;
    [SerializeField] private RectTransform ComicsBubbleParent;

    [Header("Prefabs")] [SerializeField] private GameObject ComicsBubblePrefab;
    [SerializeField] private WorldUIPositioner WorldUI;

    private RunnerService _runnerService;
    private CustomerSettings _settings;
    private VisitDirectorSettings _visitDirectorSettings;
    private EntityContainer _entityContainer;

    private CustomerSatisfaction _stateSatisfaction;
    private FurnitureRetention _stateFurnitureRetention;
    private PreferredEquipment _preferredEquipment;

    private ComicsBubble _comicsBubble;

    public string Name => gameObject.name;

    public float Satisfaction => _stateSatisfaction.Satisfaction;

    public Vector3 Position
    {
        get => transform.position;
        set => transform.position = value;
    }

    public Quaternion Rotation
    {
        get => transform.rotation;
        set => transform.rotation = value;
    }

    public Transform Transform => transform;

    public Stamina Stamina { get; private set; }

    public Stamina MaxStamina { get; private set; }

    public FurnitureFlavors PreferedFurniture { get; set; }
    public GameObject SpeedUpButtonObject => SpeedUpButton.gameObject;

    public ReactiveProperty<bool> IsSpeedUpButtonEnabled => StateEquipmentUse.IsSpeedUpButtonEnabled;
   
    public CustomerSex CustomerSex { get; private set; }
    public GameObject ComicsBubble => _comicsBubble.gameObject;
    /// <summary>
    /// Created on first access, so the property never returns null.
    /// </summary>
    public EntityContainer EntityContainer
    {
        get
        {
            if (_entityContainer == null)
                _entityContainer = new EntityContainer();

            return _entityContainer;
        }
    }

    public CustomerEquipmentUse StateEquipmentUse { get; private set; }

    public CharacterVisualData VisualData { get; private set; }
      
    public PreferredEquipment PreferredEquipment => _preferredEquipment;

    public BatteryWidgetController GetBatteryController()
    {
        return BatteryWidgetInstaller.GetController();
    }

    /// <summary>
    /// Settings are loaded in Awake so they are in place before Start and before the runner drives
    /// this customer.
    /// </summary>
    protected void Awake()
    {
        var settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
        _settings = settingsService.Load<CustomerSettings>();
        _visitDirectorSettings = settingsService.Load<VisitDirectorSettings>();
    }

    protected void Start()
    {
        // RunCustomer is called one frame after Start. By then, Start has run on the other objects
        // enabled in the same frame.
        Timing.CallDelayed(Timing.WaitForOneFrame, () =>
        {
            _runnerService = ServiceLocator.Instance.GetService<RunnerService>();
            _runnerService.RunCustomer(this);
        });
    }

    private void SetSpeedUpButtonActive(bool enabled)
    {
        SpeedUpButton.gameObject.SetActive(enabled);
    }
}
