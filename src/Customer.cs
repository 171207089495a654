/*
 * Sets up one gym customer as a set of entities for the AI. Awake loads customer and
 * visit-director settings. Init fixes sex and look, spawns and dresses the model, and creates
 * stamina, the comic bubble, satisfaction, furniture retention, an optional preferred machine and
 * the equipment-use state. It then registers these in the lazily created EntityContainer. Start
 * waits one frame and hands the customer to the runner service. Most properties read state that
 * exists only once Init has run.
 */
using System.Linq;
using AI;
using BatteryWidget;
using JetBrains.Annotations;
using MEC;
using UniRx;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Customer : MonoBehaviour, ICustomer, IPhysical, ICustomerInitialSettings, ICustomerStateEntity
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
    /// The container is created on first access, so Init's AddEntity calls and any outside reader
    /// share one container, whichever touches it first.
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

    protected void Awake()
    {
        var settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
        _settings = settingsService.Load<CustomerSettings>();
        _visitDirectorSettings = settingsService.Load<VisitDirectorSettings>();
    }

    /// <summary>
    /// Called by the visit director right after instantiating, before Start, so the customer is
    /// complete when the caller reads it.
    /// </summary>
    public void Init(CustomerSex sex, CharacterVisualData visualData)
    {
        CustomerSex = sex;
        // Without supplied data, the look is generated as for a non-regular, non-staff customer:
        // any body shape and no outfit flag.
        VisualData = visualData ?? CharacterVisualData.GenerateNewCharacterVisualData(false, sex, false);

        var ascensionService = ServiceLocator.Instance.GetService<IAscensionService>();
        // Stamina starts full at the tier-0 maximum from the ascension service.
        MaxStamina = ascensionService.GetCustomerStamina(0);
        Stamina = new Stamina(MaxStamina);

        // The model is parented under VisualTransform. An active model's Awake runs inside
        // Instantiate, so CharacterCustomization has its settings before Customize is called.
        var model = Instantiate(sex == CustomerSex.Male ? _visitDirectorSettings.MaleModel : _visitDirectorSettings.FemaleModel, VisualTransform);
        var customization = model.GetComponent<CharacterCustomization>();
        if (customization != null)
        {
            customization.Customize(VisualData, sex);
        }
        // One animator drives both the CustomerAgent and the AnimatorEntity registered below.
        var animator = model.GetComponent<Animator>();

        _comicsBubble = Instantiate(ComicsBubblePrefab, ComicsBubbleParent).GetComponent<ComicsBubble>();

        // Satisfaction starts full at 1 and drains while the customer waits for a free usable.
        _stateSatisfaction = new CustomerSatisfaction(_comicsBubble, 1f);
        _stateFurnitureRetention = new FurnitureRetention();

        // The preferred machine is one the customer's tier can use, picked among those in the gym.
        var usableEquipment = ServiceLocator.Instance.GetService<IGymService>().AllEquipmentViews
            .Where(e => e.GymEquipment.Usable.StaminaChange.Type <= MaxStamina.Type)
            .ToList();
        // If no machine fits the stamina tier, no preferred equipment is set and
        // PreferredEquipment stays null. With three usable machines, Range(0, 3) picks index 0, 1
        // or 2.
        if (usableEquipment.Count > 0)
        {
            _preferredEquipment = new PreferredEquipment(usableEquipment[Random.Range(0, usableEquipment.Count)].Equipment.Name);
        }

        StateEquipmentUse = new CustomerEquipmentUse(_settings) { IsSpeedUpButtonEnabled = new ReactiveProperty<bool>(false) };
        // The property starts false, and UniRx pushes the current value to each new subscriber, so
        // the button is hidden at once. AddTo(this) disposes the subscription when this GameObject
        // is destroyed.
        StateEquipmentUse.IsSpeedUpButtonEnabled.Subscribe(SetSpeedUpButtonActive).AddTo(this);
        // The first speed-up button shown anywhere is what the speed-up tutorial waits for.
        StateEquipmentUse.IsSpeedUpButtonEnabled.Where(e => e).Subscribe(_ => ServiceLocator.Instance.GetService<IVisitDirectorService>().IsTheFirstSpeedupEnabled.Value = true).AddTo(this);
        SpeedUpButton.SetEquipment(StateEquipmentUse);
        GetBatteryController().SetStamina(Stamina, MaxStamina);

        // The NavMeshAgent is read from this GameObject, not from the spawned model.
        EntityContainer.AddEntity(new CustomerAgent(GetComponent<UnityEngine.AI.NavMeshAgent>(), animator));
        EntityContainer.AddEntity(this);
        EntityContainer.AddEntity(new AnimatorEntity(animator));
        EntityContainer.AddEntity(StateEquipmentUse);
        EntityContainer.AddEntity(_stateSatisfaction);
        EntityContainer.AddEntity(_stateFurnitureRetention);
        EntityContainer.AddEntity(new EquipmentUsageHistory());
        if (_preferredEquipment != null)
        {
            // This entity is added only when a preferred machine was found, so looking it up in
            // the container can come back empty.
            EntityContainer.AddEntity(_preferredEquipment);
        }
        EntityContainer.AddEntity(new ComicsBubbleEntity(_comicsBubble));
        EntityContainer.AddEntity(WorldUI);
    }

    protected void Start()
    {
        // The service lookup and RunCustomer run one frame later, after the Start calls of the
        // objects active on this frame.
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
