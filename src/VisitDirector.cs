/*
 * Drives walk-in customers and regular customers. Awake registers the director and creates its
 * reactive state. LateInit restores saved customers, fast-forwarding equipment use by the time
 * spent away, then either spawns a first regular at level 1 or restores the saved regulars. Update
 * counts _spawnCountdown down; once it goes below zero it spawns a random customer.
 * UpdateSpawnRate then computes _nextSpawnCountdown, and UpdateSpawnCountdown copies it into
 * _spawnCountdown with adjustments, so the two must run in that order. MaxCustomers caps walk-ins
 * and comes from the level and from rush hour.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UniRx;
using Cloud;
using Random = UnityEngine.Random;

public partial class VisitDirector : MonoBehaviour, IVisitDirectorService, ILateInitializable
{
	[Header("Readonly")]
	[SerializeField, ReadOnly] float _spawnCountdown = float.MaxValue;
	/// <summary>
	/// float.MaxValue here means the gym is full and no spawn is scheduled.
	/// </summary>
	[SerializeField, ReadOnly] float _nextSpawnCountdown;
	/// <summary>
	/// Counts customers despawned with zero or less satisfaction; UpdateSpawnRate turns these into
	/// extra delay and then resets the count.
	/// </summary>
	[SerializeField, ReadOnly] int _unsatisfiedCustomersPunishmentCount;

	ISettingsService _settingsService;
	IGymService _gym;
	IAscensionService _ascensionService;
	EntitySelection.IEntitySelectionService _entitySelectionService;
	VisitDirectorSettings _settings;
	ILevelXPService _levelXP;
	IStaffService _staff;
	RushHour.IRushHourService _rushHourService;
	INameService _nameService;

	Vector3 _spawnPoint;

	ReactiveCollection<Customer> _customers;
	ReactiveCollection<RegularCustomer> _regularCustomers;

	PlayerCloudData _playerCloudData;
	public ReactiveProperty<bool> IsTheFirstSpeedupEnabled { get; private set; }
	/// <summary>
	/// Regulars already removed from RegularCustomers by RetireRegular, still in the scene until
	/// DespawnRegular destroys them.
	/// </summary>
	public List<RegularCustomer> RetiredRegularCustomers { get; private set; }

	// Ascension
	public bool HasReachedMaxRegulars { get { return RegularCustomers.Count >= _ascensionService.GetMaxRegulars(); } }

	/// <summary>
	/// Created on first access, so the collection exists whichever caller reaches it first.
	/// </summary>
	public ReactiveCollection<RegularCustomer> RegularCustomers {
		get {
			if (_regularCustomers == null) {
				_regularCustomers = new ReactiveCollection<RegularCustomer>();
			}

			return _regularCustomers;
		}
	}
	public ReactiveCollection<Customer> Customers { get { return _customers; } }

	// Rush Hour
	public ReactiveProperty<int> MaxCustomers { get; private set; }

	// Comics
	public ReactiveProperty<int> TotalSpeedUps { get { return _playerCloudData.SaveGame.TotalSpeedUps; } }
	public ReactiveProperty<bool> WantFurnitureBubbleAppeared { get; private set; }
	public ReactiveProperty<bool> AreComicsBubblesShown { get; private set; }

	void Awake()
	{
		MaxCustomers = new ReactiveProperty<int>();
		IsTheFirstSpeedupEnabled = new ReactiveProperty<bool>();
		RetiredRegularCustomers = new List<RegularCustomer>();
		WantFurnitureBubbleAppeared = new ReactiveProperty<bool>(false);
		AreComicsBubblesShown = new ReactiveProperty<bool>(true);

		// Registered in Awake so other components can find the director during their own Start or
		// LateInit.
		ServiceLocator.Instance.RegisterService(this);

		_customers = new ReactiveCollection<Customer>();

		_settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
		_settings = _settingsService.Load<VisitDirectorSettings>();
	}

	public void LateInit()
	{
		// The gym's usables have started by now, so a use finished while away can be paid.
		SpawnCustomersFromSaveGame();
		// At level 1 a fresh first regular is spawned; at any other level the regulars come from
		// the save game.
		if (ServiceLocator.Instance.GetService<ILevelXPService>().Level.Value == 1) {
			SpawnFirstRegular();
		} else {
			SpawnRegularCustomersFromSaveGame();
		}
		SetXpWidgetPortraitToFirstRegularPortrait();
	}

	void Update()
	{
		_spawnCountdown -= Time.deltaTime;
		if (_spawnCountdown < 0) {
			// Random.Range with ints excludes the upper bound, so the sex is 0 or 1.
			SpawnCustomer((CustomerSex)Random.Range(0, 2), null);
			UpdateSpawnRate();
			UpdateSpawnCountdown();
		}
	}

	public void DespawnCustomer(Customer customer)
	{
		Customers.Remove(customer);

		// The punishment is consumed by the UpdateSpawnRate call just below, which lengthens the
		// next spawn delay.
		if (customer.Satisfaction <= 0) {
			_unsatisfiedCustomersPunishmentCount += 1;
		}

		UpdateSpawnRate();

		// The countdown is reset only when there is room; otherwise _nextSpawnCountdown is
		// float.MaxValue and the current countdown is left running.
		if (Customers.Count < MaxCustomers.Value) {
			UpdateSpawnCountdown();
		}

		Destroy(customer.gameObject);
	}

	public void DespawnRegular(RegularCustomer regular)
	{
		UpdateSpawnRate();

		if (Customers.Count < MaxCustomers.Value) {
			UpdateSpawnCountdown();
		}

		// Releasing the name lets the name service hand it out again.
		_nameService.UnreserveName(regular.Name);
		RetiredRegularCustomers.Remove(regular);
		Destroy(regular.gameObject);
	}

	public RegularCustomer SpawnSpecificRegular(
		string Name,
		CustomerSex sex,
		RegularStats stats,
		RegularMetaData regularShopData,
		StaminaType staminaType,
		CharacterVisualData charVisualData = null
	) {
		// First throws if no customer tier has this stamina type.
		var stamina = _settings.CustomerTiers.First(t => t.Type == staminaType);
		return SpawnSpecificRegular(Name, sex, stats, stamina, charVisualData, null);
	}

	/// <summary>
	/// Retires the regular with the provided name.
	/// </summary>
	public void RetireRegular(string name)
	{
		var regular = RegularCustomers.FirstOrDefault(r => r.Name == name);

		// Clear trainer assignee if retiring it.
		if (_staff.GetAssigneeForTrainer() == regular) {
			_staff.AssignTrainerTo(null);
		}

		if (_entitySelectionService.SelectedRegularCustomer == regular) {
			_entitySelectionService.SelectedRegularCustomer = null;
		}

		// Retire it.
		regular.RegularCommandExecutor.Retire();
		// Removing the state from the save data stops the regular from being restored on the next
		// load.
		RegularCustomersState.Remove(regular.State);
		RegularCustomers.Remove(regular);
		RetiredRegularCustomers.Add(regular);
	}

	/// <summary>
	/// This list lives inside the save game, so adding or removing entries changes what gets saved.
	/// </summary>
	List<RegularCustomer.RegularCustomerState> RegularCustomersState { get { return _playerCloudData.SaveGame.RegularCustomersState; } }

	void SpawnFirstRegular()
	{
		// All three starter tasks share the tier-0 stamina value as their target.
		var workoutTime = _ascensionService.GetCustomerStamina(0).Value;

		var customerTasks = new List<CustomerTask>{
			new UseEquipmentTask { Target = workoutTime, Used = new ReactiveProperty<int>(0), EquipmentStat = StatName.Strength},
			new UseFurnitureTask  { Target =  workoutTime, Used = new ReactiveProperty<int>(0), FurnitureFlavour = FurnitureFlavors.Cozy},
			new UseEquipmentTask { Target = workoutTime, Used = new ReactiveProperty<int>(0), EquipmentStat = StatName.Speed}
		};

		SpawnRegularCustomer(customerTasks);

		UpdateSpawnRate();
		UpdateSpawnCountdown();
	}

	void RecalculateMaxCustomers()
	{
		float rushMultiplier = 1;
		if (_rushHourService != null && _rushHourService.IsRushHour.Value) {
			var rushModifier = _rushHourService.MaxCustomerModifier;
			rushMultiplier *= rushModifier;
		}

		var level = _levelXP.Level.Value;
		// The rush table is picked whenever a rush hour service exists, even outside rush hour;
		// the multiplier applies only during it.
		int maxCustomersBonus = _rushHourService != null ? _settings.LevelToMaxCustomersRush.xGet(level) : _settings.LevelToMaxCustomers.xGet(level);
		// Example: a base of 6 with a modifier of 1.5 gives RoundToInt(9) = 9; with 1.25 it gives
		// 7.5, which rounds to 8.
		maxCustomersBonus = Mathf.RoundToInt(rushMultiplier * maxCustomersBonus);

		Debug.Log($"#VisitDirector# MaxCustomers -> {maxCustomersBonus}");
		MaxCustomers.Value = maxCustomersBonus;

		if (Customers.Count < MaxCustomers.Value) {
			UpdateSpawnRate();
			UpdateSpawnCountdown();
		}
	}

	void SpawnCustomersFromSaveGame()
	{
		var playerCloudData = ServiceLocator.Instance.GetService<ICloudLoadSaveService>().GetPlayerData();
		var secondsSinceSave = playerCloudData.SecondsPassedSinceSave;

		// With no time elapsed since the save, neither saved customers nor the initial equipment
		// occupation are spawned.
		if (secondsSinceSave <= 0) {
			return;
		}

		var preSpawnedCount = 0;
		if (playerCloudData.SaveGame.CustomersState != null) {
			var collisionService = ServiceLocator.Instance.GetService<CollisionService>();

			foreach (var customerState in playerCloudData.SaveGame.CustomersState) {
				var entityGo = collisionService.GetEntityAt(customerState.EquipmentPosition);
				var equipmentView = (UsableEntityView)entityGo.UsableEntityView;
				// Example: 30 seconds left and 45 seconds away gives -15, so the use counts as
				// finished and only the equipment's result is applied.
				customerState.TimeLeft -= (float)secondsSinceSave;

				if (customerState.TimeLeft <= 0) {
					// Customer would have finished using the equipment, so just apply the equipment change
					equipmentView.UsedEquipment();
					equipmentView.FinishedUsing();
				} else {
					var customer = SpawnCustomer(customerState.Sex, customerState.VisualData);
					equipmentView.StartUsing(customer);

					customer.Position = equipmentView.GetEntryPoint(Vector3.zero).Transform.position;

					customer.StateEquipmentUse.Target = equipmentView;
					customer.StateEquipmentUse.UsageCountdown.Value = customerState.TimeLeft;

					preSpawnedCount++;
				}
			}
		}

		Debug.LogFormat("#VisitDirector# Prespawned {0} customers", preSpawnedCount);

		// Only free slots left after the restored customers are filled; none are left when the
		// restored count reaches MaxCustomers.
		var remainingCustomers = MaxCustomers.Value - preSpawnedCount;
		if (remainingCustomers <= 0) {
			return;
		}

		var currentTier = _ascensionService.CustomerTier.Value;
		// Only equipment of the current customer tier or lower, and currently available, can be
		// occupied.
		var availableEquipment = _gym
			.AllEquipmentViews
			.Where(e => (int)e.GymEquipment.Usable.StaminaChange.Type <= currentTier && e.IsAvailable)
			.ToList();

		// Example: 7 available pieces at 0.3 gives Ceiling(2.1) = 3, then capped to the remaining
		// slots.
		var equipmentToOccupyCount = (int)System.Math.Ceiling(availableEquipment.Count * _settings.PercentOfGymEquipmentOccupiedOnStart);
		if (equipmentToOccupyCount > remainingCustomers) {
			equipmentToOccupyCount = remainingCustomers;
		}

		Debug.LogFormat("#VisitDirector# Total equipment: {0}. Spawning {1} out of {2} customers", availableEquipment.Count, equipmentToOccupyCount, remainingCustomers);

		var logMessage = string.Format("#VisitDirector# {0}", System.Environment.NewLine);
		for (int i = 0; i < equipmentToOccupyCount; i++) {
			var equipmentView = availableEquipment.xPopRandomItem();
			var customer = SpawnCustomer((CustomerSex)Random.Range(0, 2), null);

			var useEquipment = customer.EntityContainer.GetEntity<AI.CustomerEquipmentUse>();
			var equipmentData = equipmentView.GymEquipment.Usable;
			useEquipment.Target = equipmentView;
			useEquipment.SpeedUp = false;
			useEquipment.UsageCountdown.Value = equipmentData.UseTime;

			// With int arguments the upper bound is exclusive, so stamina lands between minus the
			// equipment's stamina change and the current stamina, both included.
			var staminaChange = Random.Range(-equipmentData.StaminaChange.Value, customer.Stamina.Value + 1);
			customer.Stamina.Value = staminaChange;

			var entryPointPosition = equipmentView.GetEntryPoint(Vector3.zero).Transform.position;
			customer.Position = entryPointPosition;

			logMessage += string.Format("Spawning {0} on {1}{2}", customer.Name, equipmentView.GymEquipment.Name, System.Environment.NewLine);
		}

		Debug.Log(logMessage);
	}

	/// <summary>
	/// Every regular is instantiated and its "Use" targets reserved before any regular runs Init,
	/// so all reservations are in place first.
	/// </summary>
	void SpawnRegularCustomersFromSaveGame()
	{
		var customers = new RegularCustomer[RegularCustomersState.Count];
		for (int i = 0; i < RegularCustomersState.Count; i++) {
			var state = RegularCustomersState[i];
			var regular = Instantiate(
				_settings.RegularCustomerPrefab,
				state.Position,
				Quaternion.identity,
				transform).GetComponent<RegularCustomer>();

			regular.State = state;

			var reservableCommands = regular.Commands.Where(c => c.Name == "Use").ToList();
			// The loop runs backwards so RemoveAt does not shift entries still to be visited.
			for (int j = reservableCommands.Count() - 1; j >= 0; j--) {
				if (reservableCommands[j].EntityView != null) {
					reservableCommands[j].EntityView.Reserve(regular);
				} else {
					reservableCommands.RemoveAt(j);
				}
			}

			customers[i] = regular;
		}

		for (int i = 0; i < customers.Length; i++) {
			var regular = customers[i];
			regular.Init();
			RegularCustomers.Add(regular);
		}

		UpdateSpawnRate();
		UpdateSpawnCountdown();
	}

	void UpdateSpawnRate()
	{
		// Example: MaxCustomers 5 with 3 present gives 2 free places, so the delay is half of
		// BaseSpawnRate; 1 free place gives the full rate.
		var availablePositions = MaxCustomers.Value - Customers.Count;
		if (availablePositions <= 0) {
			_nextSpawnCountdown = float.MaxValue;
		} else {
			// Rush hour returns before the punishment block, so the unsatisfied count is neither
			// applied nor reset until rush hour ends.
			if (_rushHourService != null && _rushHourService.IsRushHour.Value) {
				_nextSpawnCountdown = _settings.SpawnCooldownDuringRushHour;
				return;
			}

			if (availablePositions == 1) {
				_nextSpawnCountdown = _settings.BaseSpawnRate;
			} else {
				_nextSpawnCountdown = _settings.BaseSpawnRate * 0.5f;
			}

			if (_unsatisfiedCustomersPunishmentCount > 0) {
				// Finds the longest-use furniture unlocked at the current level as an estimate of
				// queue time.
				var longestUseFurniture = _settingsService.GetFurniture().Where(f => f.Purchasable.LevelUnlocked <= _levelXP.Level.Value).OrderBy(f => f.Usable.UseTime).LastOrDefault();
				var farthestExpectedQueueTime = 0f;
				if (longestUseFurniture) {
					farthestExpectedQueueTime = longestUseFurniture.Usable.UseTime;
				}
				// Example: BaseSpawnRate 20 with 2 free places gives 10; two punishments with a
				// 100-second furniture add 2 × (100 / 4) = 50, for 60. Each punishment adds at
				// least 15 seconds, because of the 60-second floor.
				_nextSpawnCountdown += _unsatisfiedCustomersPunishmentCount * (Mathf.Max(60f, farthestExpectedQueueTime) / 4);
			}

			_unsatisfiedCustomersPunishmentCount = 0;
		}
	}

	void OnLevelChanged(int newLevel)
	{
		RecalculateMaxCustomers();

		UpdateSpawnRate();
		UpdateSpawnCountdown();
	}

	void UpdateSpawnCountdown()
	{
		// During rush hour the rush cooldown is used unchanged, without the receptionist
		// reduction.
		if (_rushHourService != null && _rushHourService.IsRushHour.Value) {
			_spawnCountdown = _nextSpawnCountdown;
			return;
		}

		var completeSpawnCooldown = _nextSpawnCountdown;
		var contractForReceptionist = _staff.GetContractFor(StaffType.Receptionist);
		// Example: a 20-second delay with a receptionist contract value of 5 gives 15. The
		// reduction applies only when a rush hour service exists.
		if (contractForReceptionist != null && _rushHourService != null) {
			completeSpawnCooldown -= contractForReceptionist.Value;
		}

		_spawnCountdown = completeSpawnCooldown;

		Debug.Log("#VisitDirector# next customer spawn in " + _spawnCountdown);
	}

	void SpawnRegularCustomer(List<CustomerTask> customerTasks = null)
	{
		var randomSex = (CustomerSex)Random.Range(0, 2);
		var randomName = _nameService.GenerateName(randomSex);
		// Reserving the name keeps it from being generated for another regular until
		// DespawnRegular releases it.
		_nameService.ReserveName(randomName);

		var regularStats = new RegularStats { Strength = 180, Speed = 180, Beauty = 180 };

		var workoutTime = _ascensionService.GetCustomerStamina(0);

		SpawnSpecificRegular(randomName, randomSex, regularStats, workoutTime, null, customerTasks);
	}

	void OnRushHourEnabled(bool rushHour)
	{
		RecalculateMaxCustomers();

		if (rushHour) {
			// A 0.1-second countdown makes the first rush-hour customer appear almost at once.
			_spawnCountdown = 0.1f;
		}
	}
}
