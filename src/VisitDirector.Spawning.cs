using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Cloud;
using Random = UnityEngine.Random;

/// <summary>
/// Service wiring and the spawning of walk-ins and regulars.
/// </summary>
public partial class VisitDirector : IInitializable
{
	/// <summary>
	/// Runs with the other services' Init, so level, rush hour and max customers are in place before
	/// LateInit spawns the customers.
	/// </summary>
	public void Init()
	{
		var services = ServiceLocator.Instance;
		_gym = services.GetService<IGymService>();
		_ascensionService = services.GetService<IAscensionService>();
		_levelXP = services.GetService<ILevelXPService>();
		_staff = services.GetService<IStaffService>();
		_rushHourService = services.GetService<RushHour.IRushHourService>();
		_nameService = services.GetService<INameService>();
		_playerCloudData = services.GetService<ICloudLoadSaveService>().GetPlayerData();
		// The selection service is installed by a scene widget that may register later.
		services.OnServiceRegistered<EntitySelection.IEntitySelectionService>().Subscribe(s => _entitySelectionService = s).AddTo(this);

		_levelXP.Level.Subscribe(OnLevelChanged).AddTo(this);
		if (_rushHourService != null) {
			_rushHourService.IsRushHour.Skip(1).Subscribe(OnRushHourEnabled).AddTo(this);
		}
	}

	/// <summary>
	/// Builds the walk-in at once, so callers can read its stamina and equipment use right away.
	/// </summary>
	public Customer SpawnCustomer(CustomerSex sex, CharacterVisualData visualData)
	{
		_spawnPoint = _gym.SpawnPoint.position;
		var customer = Instantiate(_settings.CustomerPrefab, _spawnPoint, Quaternion.identity, transform).GetComponent<Customer>();
		customer.Init(sex, visualData);
		Customers.Add(customer);
		return customer;
	}

	RegularCustomer SpawnSpecificRegular(string name, CustomerSex sex, RegularStats stats, Stamina stamina, CharacterVisualData charVisualData, List<CustomerTask> customerTasks)
	{
		var state = new RegularCustomer.RegularCustomerState {
			Name = name,
			Sex = sex,
			Position = _gym.SpawnPoint.position,
			Commands = new ReactiveCollection<CustomerCommand>(),
			Tasks = customerTasks ?? GenerateTasks(stamina),
			CharacterVisualData = charVisualData ?? CharacterVisualData.GenerateNewCharacterVisualData(true, sex, false),
			Stats = stats,
			Stamina = new Stamina(stamina),
			MaxStamina = new Stamina(stamina)
		};
		RegularCustomersState.Add(state);

		var regular = Instantiate(_settings.RegularCustomerPrefab, state.Position, Quaternion.identity, transform).GetComponent<RegularCustomer>();
		regular.State = state;
		regular.Init();
		RegularCustomers.Add(regular);
		return regular;
	}

	/// <summary>
	/// Same shape as the first regular's tasks (train, rest, train), on stats and flavours the gym
	/// has, each as long as one full stamina bar.
	/// </summary>
	List<CustomerTask> GenerateTasks(Stamina stamina)
	{
		var stats = _gym.AllEquipmentViews.Select(e => e.GymEquipment.CompetitionStat).Distinct().ToList();
		var flavours = _gym.AllFurnitureViews.Select(f => f.Furniture.Flavour).Distinct().ToList();
		if (stats.Count == 0) {
			stats.Add(StatName.Strength);
		}
		if (flavours.Count == 0) {
			flavours.Add(FurnitureFlavors.Cozy);
		}

		return new List<CustomerTask> {
			new UseEquipmentTask { Target = stamina.Value, Used = new ReactiveProperty<int>(0), EquipmentStat = stats[Random.Range(0, stats.Count)] },
			new UseFurnitureTask { Target = stamina.Value, Used = new ReactiveProperty<int>(0), FurnitureFlavour = flavours[Random.Range(0, flavours.Count)] },
			new UseEquipmentTask { Target = stamina.Value, Used = new ReactiveProperty<int>(0), EquipmentStat = stats[Random.Range(0, stats.Count)] }
		};
	}

	/// <summary>
	/// The XP widget shows the portrait of the first regular, following the list as it changes.
	/// </summary>
	void SetXpWidgetPortraitToFirstRegularPortrait()
	{
		var xpWidget = FindObjectsOfType<MVC.BaseViewPresenter>().OfType<XPLevelWidget.IXPLevelWidgetViewPresenter>().FirstOrDefault();
		var photoStudio = ServiceLocator.Instance.GetService<IPhotoStudioService>();
		if (xpWidget == null || photoStudio == null) {
			return;
		}

		RegularCustomers.ObserveCountChanged(true)
			.Select(_ => RegularCustomers.FirstOrDefault())
			.DistinctUntilChanged()
			.Where(r => r != null)
			.SelectMany(r => photoStudio.GetSpriteFor(r.State.CharacterVisualData, r.CustomerSex, r.Name))
			.Subscribe(xpWidget.SetPortrait)
			.AddTo(this);
	}
}
