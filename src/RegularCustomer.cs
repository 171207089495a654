/*
 * MonoBehaviour for one regular. RegularCustomerState holds the saved data, and most properties
 * read straight through to it. Init builds the visual model, the bubble, the equipment-use state
 * and the entity container, then hands control to a RegularCommandExecutor. The regular counts as
 * idle whenever its command list is empty. Every stamina change re-applies the battery widget's
 * visibility.
 */
using System;
using System.Collections.Generic;
using AI;
using BatteryWidget;
using UniRx;
using UnityEngine;

public class RegularCustomer : MonoBehaviour, ICustomer, IPhysical, ICustomerStateEntity, IEntity
{
    /// <summary>
    /// Saved data for one regular. Commands is a ReactiveCollection, so count changes can be
    /// observed.
    /// </summary>
    [Serializable]
    public class RegularCustomerState : ICustomerInitialSettings, IRegularCustomerStatsEntity, IEntity
    {
        public string Name;
        public CustomerSex Sex;
		public Vector3 Position;
        public ReactiveCollection<CustomerCommand> Commands;
		public List<CustomerTask> Tasks;
        /// <summary>
        /// Seconds left before the want-to-compete bubble may start.
        /// RegularCustomerCompetitionSuggester counts it down in unscaled time.
        /// </summary>
        public double CounterSinceLastTournamentAttempt;
        public bool IsPlayerCreated;

        public CharacterVisualData CharacterVisualData { get; set; }
        public RegularStats Stats { get; set; }
        public Stamina Stamina { get; set; }
        public Stamina MaxStamina { get; set; }
    }

    [Header("References")]
    [SerializeField] public GameObject InjuryIcon;
    [SerializeField] private BatteryWidgetInstaller BatteryWidgetInstaller;
    [SerializeField] private SpeedUpInputModule SpeedUpButton;
    [SerializeField] private Transform VisualTransform;
    [SerializeField] private RectTransform ComicsBubbleParent;

    [Header("Prefabs")]
    [SerializeField] private GameObject MaleModel;
    [SerializeField] private GameObject FemaleModel;
    [SerializeField] private GameObject ComicsBubblePrefab;
    [SerializeField] private WorldUIPositioner WorldUI;

    public RegularCustomerState State { get; set; }
    public string Name { get { return State.Name; } }
    public CustomerSex CustomerSex { get { return State.Sex; } }
    public RegularStats Stats { get { return State.Stats; } }
    public Stamina Stamina { get { return State.Stamina; } }
    public Stamina MaxStamina { get { return State.MaxStamina; } }
    /// <summary>
    /// Reads and writes the live transform, not State.Position.
    /// </summary>
    public Vector3 Position { get { return transform.position; } set { transform.position = value; } }
    public Quaternion Rotation { get { return transform.rotation; } set { transform.rotation = value; } }
    public Transform Transform { get { return transform; } }
	public List<CustomerTask> Tasks { get { return State.Tasks; } }
    public ReactiveCollection<CustomerCommand> Commands { get { return State.Commands; } }
    public CustomerEquipmentUse StateEquipmentUse { get; private set; }
    public EntityContainer EntityContainer { get { return _entityContainer; } }
    public GameObject VisualModel { get; private set; }
    public GameObject SpeedUpButtonObject { get { return SpeedUpButton.gameObject; } }
    /// <summary>
    /// Reads through StateEquipmentUse, so it is valid only after Init.
    /// </summary>
    public ReactiveProperty<bool> IsSpeedUpButtonEnabled { get { return StateEquipmentUse.IsSpeedUpButtonEnabled; } }
    public ComicsBubble ComicsBubble { get; private set; }
    public RegularCommandExecutor RegularCommandExecutor { get { return _regularCommandExecutor; }}

    private CustomerSettings _settings;
    private VisitDirectorSettings _visitDirectorSettings;
    private RegularCommandExecutor _regularCommandExecutor;
    private EntityContainer _entityContainer;
    private bool _isRegularSelected;

    /// <summary>
    /// Called by the visit director once State is set: builds the model and the entities, catches up
    /// the queue for the time away, then walks in and starts taking commands.
    /// </summary>
    public void Init()
    {
        var settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
        _settings = settingsService.Load<CustomerSettings>();
        _visitDirectorSettings = settingsService.Load<VisitDirectorSettings>();

        // The model is chosen by sex and parented under VisualTransform. Customization is applied
        // only if the model carries that component.
        VisualModel = Instantiate(CustomerSex == CustomerSex.Male ? MaleModel : FemaleModel, VisualTransform);
        var customization = VisualModel.GetComponent<CharacterCustomization>();
        if (customization != null)
        {
            customization.Customize(State.CharacterVisualData, CustomerSex);
        }
        var animator = VisualModel.GetComponent<Animator>();

        ComicsBubble = Instantiate(ComicsBubblePrefab, ComicsBubbleParent).GetComponent<ComicsBubble>();

        // The speed-up flag starts false, and its first subscription shows or hides the button as
        // it changes.
        StateEquipmentUse = new CustomerEquipmentUse(_settings) { IsSpeedUpButtonEnabled = new ReactiveProperty<bool>(false) };
        StateEquipmentUse.IsSpeedUpButtonEnabled.Subscribe(OnSpeedUpButtonEnabledChanged).AddTo(this);
        // The first speed-up button shown anywhere is what the speed-up tutorial waits for.
        StateEquipmentUse.IsSpeedUpButtonEnabled.Where(e => e).Subscribe(_ => ServiceLocator.Instance.GetService<IVisitDirectorService>().IsTheFirstSpeedupEnabled.Value = true).AddTo(this);
        SpeedUpButton.SetEquipment(StateEquipmentUse);

        _entityContainer = new EntityContainer(
            new CustomerAgent(GetComponent<UnityEngine.AI.NavMeshAgent>(), animator),
            this,
            State,
            new AnimatorEntity(animator),
            StateEquipmentUse,
            new ComicsBubbleEntity(ComicsBubble),
            WorldUI,
            new CustomerTasksEntity(this));
        // Built after the container, as the executor takes the agent from it.
        _regularCommandExecutor = new RegularCommandExecutor(this);

        // The widget is bound to the current stamina pair. Every later stamina change re-runs
        // SetRegularAsSelected.
        GetBatteryController().SetStamina(Stamina, MaxStamina);
        Stamina.OnChanged().Subscribe(OnStaminaChanged).AddTo(this);

        // The offline catch-up runs first, then the entry walk starts on the runner, then the
        // command loop starts.
        _regularCommandExecutor.FinishQueueOffline();
        _regularCommandExecutor.EnterGym();
        _regularCommandExecutor.StartCommandsExecutionAndInput();
    }

    public bool IsIdle()
    {
		return Commands.Count == 0;
	}

	/// <summary>
	/// Emits on each change of the command count, true when it reaches zero.
	/// </summary>
	public IObservable<bool> OnIdleChanged()
	{
		return Commands.ObserveCountChanged().Select(e => e == 0);
	}

	public BatteryWidgetController GetBatteryController()
	{
		return BatteryWidgetInstaller.GetController();
	}

	/// <summary>
	/// The selection is remembered so a stamina change can re-apply it. The widget shows when the
	/// regular is selected or out of stamina, so a deselected regular at 0 still shows it.
	/// </summary>
	public void SetRegularAsSelected(bool isSelected)
	{
		_isRegularSelected = isSelected;
		GetBatteryController().ShowWidget(isSelected || Stamina.Value == 0);
	}

	/// <summary>
	/// Tasks are taken in list order. A task counts as open while its Used count differs from its
	/// Target, and null means none is open.
	/// </summary>
	public CustomerTask GetNextTask()
	{
		var tasks = Tasks;
		for (int i = 0; i < tasks.Count; i++)
		{
			if (tasks[i].Used.Value == tasks[i].Target) continue;

			return tasks[i];
		}

		return null;
	}

	/// <summary>
	/// The new value is not read. It only re-applies the widget visibility.
	/// </summary>
	private void OnStaminaChanged(int stamina)
	{
		SetRegularAsSelected(_isRegularSelected);
	}

	private void OnSpeedUpButtonEnabledChanged(bool enabled)
	{
		SpeedUpButton.gameObject.SetActive(enabled);
	}
}
