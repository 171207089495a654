/*
 * Tracks, per purchasable entity, whether its shop entry is unavailable, new, seen or owned, and
 * turns that into notification-dot states for shop sections, the shop window and the player-tasks
 * window. The entry list lives in State, which Init takes from the cloud save, builds from entity
 * settings and gym contents when it is empty, and then updates on level-ups, new medals, placed
 * entities and viewed items. Section recounts write the four section properties, whose combination
 * drives ShopState; ShopState and the task checks publish (window, state) pairs on one shared
 * subject. Construction needs ISettingsService registered; Init must run before any other member,
 * and LateInit after it.
 */
using System.Collections.Generic;
using System.Linq;
using CampainRewards;
using Quests;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class DotHighlightService : IDotHighlightService
{
    /// <summary>
    /// Saved part of the service: one entry per purchasable entity with name, shop section and dot
    /// state. Init takes the instance held in the cloud save data, so edits to these entries change
    /// that save data object.
    /// </summary>
    public class State
    {
        public List<ShopDotHighlightData> ShopDotHighlightData;
        public State()
        {
            ShopDotHighlightData = new List<ShopDotHighlightData>();
        }
    }
    
    private ILevelXPService _levelXPService;
    
    private IGymService _gym;
    private ISettingsService _settingsService;
    private IPlayerTasksService _playerTasks;
    private ICampaignRewardsService _campaginRewardsService;
    
    private State _state;
    /// <summary>
    /// Loaded in the constructor; SetHighlight takes its dot colours from here.
    /// </summary>
    private readonly ThemeSettings _theme;

    private readonly CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// One stream shared by every window dot, each subscriber filtering by WindowType. A plain
    /// Subject replays nothing, so a subscriber only sees pairs sent after it subscribed.
    /// </summary>
    private readonly Subject<Tuple<WindowType, DotHighlightState>> _windowTypeSubject = new Subject<Tuple<WindowType, DotHighlightState>>();

    /// <summary>
    /// Only the theme is loaded here, so ISettingsService must already be registered when the
    /// service is constructed; every other service is looked up in Init.
    /// </summary>
    public DotHighlightService()
    {
        var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        _theme = settingsService.Load<ThemeSettings>(); 
    }
    
    /// <summary>
    /// These section properties and ShopState stay null until Init creates them.
    /// </summary>
    public ReactiveProperty<DotHighlightState> EquipmentSectionState { get; private set; }
    public ReactiveProperty<DotHighlightState> FurnitureSectionState { get; private set; }
    public ReactiveProperty<DotHighlightState> DecorationSectionState { get; private set; }
    public ReactiveProperty<DotHighlightState> ManagerSectionState { get; private set; }
    private ReactiveProperty<DotHighlightState> ShopState {get; set;}
    
    /// <summary>
    /// Reads through _state, so it is only usable after Init.
    /// </summary>
    public List<ShopDotHighlightData> ShopDotHighlightData => _state.ShopDotHighlightData;

    /// <summary>
    /// Takes the saved state (built from the gym on a first run), then keeps the section dots, the
    /// shop dot and the tasks dot up to date.
    /// </summary>
    public void Init()
    {
        var services = Singleton<ServiceLocator>.Instance;
        _levelXPService = services.GetService<ILevelXPService>();
        _gym = services.GetService<IGymService>();
        _settingsService = services.GetService<ISettingsService>();
        _playerTasks = services.GetService<IPlayerTasksService>();
        _campaginRewardsService = services.GetService<ICampaignRewardsService>();
        _state = services.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData().SaveGame.DotHighlightServiceState;

        // An empty list means nothing was saved, so entries are built from settings and gym
        // contents; otherwise saved states are kept and only each entry's section is reassigned
        // from its entity type.
        if (_state.ShopDotHighlightData.Count == 0)
        {
            InitShopState();
        }
        else
        {
            RecheckShopState();
        }

        EquipmentSectionState = new ReactiveProperty<DotHighlightState>();
        FurnitureSectionState = new ReactiveProperty<DotHighlightState>();
        DecorationSectionState = new ReactiveProperty<DotHighlightState>();
        // Manager starts without a dot, and UpdateShopSectionState has no Manager branch, so
        // nothing in this class changes it later.
        ManagerSectionState = new ReactiveProperty<DotHighlightState>(DotHighlightState.PurchasedAndSeen);
        ShopState = new ReactiveProperty<DotHighlightState>();
        // Must come after the properties are created, because it writes their values.
        UpdateAllShopSectionStates();

        // The shop dot lights while any section has an item not seen yet.
        new IObservable<DotHighlightState>[] { EquipmentSectionState, FurnitureSectionState, DecorationSectionState, ManagerSectionState }.CombineLatest()
            .Subscribe(states => ShopState.Value = states.Contains(DotHighlightState.NotSeen) ? DotHighlightState.NotSeen : DotHighlightState.PurchasedAndSeen)
            .AddTo(_disposables);
        // ReactiveProperty sends its current value on subscribe, so a Shop pair is published right
        // away.
        ShopState.Subscribe(UpdateShopTuple).AddTo(_disposables);

        // Skip(1) drops the value ReactiveProperty sends on subscribe, so only real level changes
        // unlock entries.
        _levelXPService.Level.Skip(1).Subscribe(OnNewEntitiesAvailable).AddTo(_disposables);
        // Each medal added to MedalsEarned may unlock decorations limited to that medal.
        services.GetService<IMedalsService>().MedalsEarned.ObserveAdd().Subscribe(e => OnNewMedalAvailable(e.Key)).AddTo(_disposables);
        // An entity added to the gym marks its shop entry as owned, matched by the entity's Name.
        _gym.AllEntities.ObserveAdd()
            .Subscribe(e => UpdateShopHighlightStateOfSpecificItem(e.Value.GetComponent<EntityView>().Entity.Name, DotHighlightState.PurchasedAndSeen))
            .AddTo(_disposables);

        // Any task completion, reward claim, daily reset or campaign reward claim recomputes the
        // player-tasks dot.
        _playerTasks.OnTaskCompleted().Subscribe(_ => CheckIfAwardsPending()).AddTo(_disposables);
        _playerTasks.OnTaskRewardClaimed().Subscribe(_ => CheckIfAwardsPending()).AddTo(_disposables);
        _playerTasks.OnDailyTasksReseted().Subscribe(_ => CheckIfAwardsPending()).AddTo(_disposables);
        _campaginRewardsService.OnClaimedCurrentDayReward().Subscribe(_ => CheckIfAwardsPending()).AddTo(_disposables);
    }

    /// <summary>
    /// Re-sends the player-tasks and shop pairs so subscribers that attached after Init get current
    /// values, since the subject does not replay earlier pairs.
    /// </summary>
    public void LateInit()
    {
        CheckIfAwardsPending();
        UpdateShopTuple(ShopState.Value);
    }
    
    /// <summary>
    /// Ends every subscription made in Init.
    /// </summary>
    public void Destroy()
    {
        _disposables.Dispose();
    }

    public IObservable<Tuple<WindowType, DotHighlightState>> OnWindowTypeStateChange()
    {
        return _windowTypeSubject;
    }

    /// <summary>
    /// Moves each named entry of the given section from NotSeen to SeenNotPurchased; entries in
    /// other states and names with no entry are left alone, and only the first entry matching a
    /// name is touched. Example: seeing ["Bench"] in Equipment while Bench is its only NotSeen
    /// entry makes Bench SeenNotPurchased, the recount sets EquipmentSectionState to
    /// PurchasedAndSeen, and the shop dot clears if no other section is NotSeen.
    /// </summary>
    public void ShopItemSeen(List<string> seenEntities, ShopWidget.ShopSection shopSection)
    {
        for (var i = 0; i < seenEntities.Count; i++)
        {
            foreach (var shopDotHighlightData in ShopDotHighlightData.Where(e => e.ShopSection == shopSection).ToArray())
            {
                if (shopDotHighlightData.EntityName != seenEntities[i])
                {
                    continue;
                }
                
                if (shopDotHighlightData.State == DotHighlightState.NotSeen)
                {
                    shopDotHighlightData.State = DotHighlightState.SeenNotPurchased;
                }
                break;
            }
        }
        UpdateShopSectionState(shopSection);
    }

    /// <summary>
    /// NotSeen shows the dot in the theme's negative colour, SeenNotPurchased shows it in the
    /// inactive colour, and any other state, such as PurchasedAndSeen or Unavailable, hides it.
    /// </summary>
    public void SetHighlight(Image notificationDot, DotHighlightState state)
    {
        switch (state)
        {
            case DotHighlightState.NotSeen:
                notificationDot.gameObject.SetActive(true);
                notificationDot.color = _theme.NegativeColor;
                break;
            case DotHighlightState.SeenNotPurchased:
                notificationDot.gameObject.SetActive(true);
                notificationDot.color = _theme.InactiveColor;
                break;
            default:
                notificationDot.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Sets the state of the first entry with this name; a name with no entry changes nothing, and
    /// this method does not recount the section dots.
    /// </summary>
    public void UpdateShopHighlightStateOfSpecificItem(string itemName, DotHighlightState state)
    {
        for (var i = 0; i < ShopDotHighlightData.Count; i++)
        {
            if (ShopDotHighlightData[i].EntityName != itemName)
            {
                continue;
            }

            ShopDotHighlightData[i].State = state;
            break;
        }
    }

    /// <summary>
    /// Decorations limited to this medal whose unlock level is at or below the current level turn
    /// from Unavailable to NotSeen; entries already seen or owned keep their state. The Decoration
    /// section is recounted afterwards.
    /// </summary>
    public void OnNewMedalAvailable(Medal medal)
    {
        var decorationsWithNewMedal = _settingsService.GetDecorations()
                .Where(decoration => decoration.Limitation.ToMedal() == medal)
                .Where(decoration => ((IPurchasable)decoration).GetPurchasable().LevelUnlocked <= _levelXPService.Level.Value)
                .Select(e => _state.ShopDotHighlightData.FirstOrDefault(s => s.EntityName == e.Name));
        
        // FirstOrDefault yields null when a decoration has no shop entry, and such entries are
        // skipped.
        foreach (var shopDotHighlightData in decorationsWithNewMedal)
        {
            if (shopDotHighlightData != null && shopDotHighlightData.State == DotHighlightState.Unavailable)
            {
                shopDotHighlightData.State = DotHighlightState.NotSeen;
            }
        }

        UpdateShopSectionState(ShopWidget.ShopSection.Decoration);
    }

    /// <summary>
    /// Builds one entry per purchasable entity: found in the gym means PurchasedAndSeen, otherwise
    /// an unlock level strictly below the current level means SeenNotPurchased, else Unavailable.
    /// Example: at level 5, an unowned item unlocking at 3 gets SeenNotPurchased while one
    /// unlocking at 5 stays Unavailable.
    /// </summary>
    private void InitShopState()
    {
        var all = _settingsService.GetAllPhysicalGameEntities()
            .Where(e => e is IPurchasable)
            .Select(e =>
            {
                // check for purchased entities, gym and gym pos only holds purchased entities
                var entityView = _gym.AllEntities.FirstOrDefault(go => go.GetComponent<EntityView>().Entity.Name == e.Name);
                var entityIsPurchased = entityView != null;
                var state = DotHighlightState.Unavailable;
                
                if (entityIsPurchased)
                {
                    state = DotHighlightState.PurchasedAndSeen;
                }
                else if ((e as IPurchasable).GetPurchasable().LevelUnlocked < _levelXPService.Level.Value)
                {
                    state = DotHighlightState.SeenNotPurchased;
                }
                
                // GymEquipment is tested before Furniture and every other entity falls to
                // Decoration; RecheckShopState and OnNewEntitiesAvailable use the same mapping.
                var shopSection = ShopWidget.ShopSection.Decoration;
                if (e is GymEquipment)
                {
                    shopSection = ShopWidget.ShopSection.Equipment;
                }
                else if (e is Furniture)
                {
                    shopSection = ShopWidget.ShopSection.Furniture;
                }
                    
                return new ShopDotHighlightData
                {
                    EntityName = e.GetName(),
                    ShopSection = shopSection,
                    State = state
                };
            });

        // ToList runs the lazy query once and replaces the saved list.
        _state.ShopDotHighlightData = all.ToList();
    }
    
    /// <summary>
    /// Reassigns the section of every entry whose name matches a purchasable entity, using the
    /// InitShopState type mapping; states are not touched, and entries with no matching entity keep
    /// their section.
    /// </summary>
    [System.Obsolete("Remove after 1.4. This fixes an error from 1.1 that does not exist in 1.3 and later versions")]
    private void RecheckShopState()
    {
        var all = _settingsService.GetAllPhysicalGameEntities().Where(e => e is IPurchasable);
        foreach (var physicalEntity in all)
        {
            var shopDotHighlightData = _state.ShopDotHighlightData;
            var count = shopDotHighlightData.Count;
            var entityName = physicalEntity.GetName();
            for (var i = 0; i < count; i++)
            {
                if (shopDotHighlightData[i].EntityName != entityName)
                {
                    continue;
                }
                
                if (physicalEntity is GymEquipment)
                {
                    shopDotHighlightData[i].ShopSection = ShopWidget.ShopSection.Equipment;
                }
                else if (physicalEntity is Furniture)
                {
                    shopDotHighlightData[i].ShopSection = ShopWidget.ShopSection.Furniture;
                }
                else
                {
                    shopDotHighlightData[i].ShopSection = ShopWidget.ShopSection.Decoration;
                }
            }
        }
    }

    /// <summary>
    /// Entities whose unlock level equals newLevel exactly become NotSeen if they were Unavailable;
    /// a name with no saved entry first gets a new Unavailable entry appended, which the loop below
    /// then turns NotSeen. Example: reaching level 6 flags only entities with LevelUnlocked 6.
    /// Every section is recounted afterwards.
    /// </summary>
    private void OnNewEntitiesAvailable(int newLevel)
    {
        var newEntities = _settingsService.GetAllPhysicalGameEntities()
            .Where(e =>
            {
                var physicalEntity = e as IPurchasable;
                return physicalEntity != null && physicalEntity.GetPurchasable().LevelUnlocked == newLevel;
            })
            .Select(e =>
            {
                var newEntity =
                    _state.ShopDotHighlightData.FirstOrDefault(s => s.EntityName == e.Name);

                if (newEntity == null)
                {
                    // [2020/10/23] This error shouldn't happen after 1.4. ShopState won't have additions to the Settings as it wasn't customisable
                    Debug.LogError("Missing " + e.Name + " added" );
                    var shopSection = ShopWidget.ShopSection.Decoration;
                    if (e is GymEquipment)
                    {
                        shopSection = ShopWidget.ShopSection.Equipment;
                    }
                    else if (e is Furniture)
                    {
                        shopSection = ShopWidget.ShopSection.Furniture;
                    }

                    newEntity = new ShopDotHighlightData()
                    {
                        EntityName = e.GetName(),
                        ShopSection = shopSection,
                        State = DotHighlightState.Unavailable
                    }; 
                    _state.ShopDotHighlightData.Add(newEntity);
                }

                return newEntity;
            });

        // Enumerating the lazy query here is what runs the lookups and appends above.
        foreach (var shopDotHighlightData in newEntities)
        {
            if (shopDotHighlightData.State == DotHighlightState.Unavailable)
            {
                shopDotHighlightData.State = DotHighlightState.NotSeen;
            }
        }

        UpdateAllShopSectionStates();
    }

    private void UpdateAllShopSectionStates()
    {
        UpdateShopSectionState(ShopWidget.ShopSection.Equipment);
        UpdateShopSectionState(ShopWidget.ShopSection.Furniture);
        UpdateShopSectionState(ShopWidget.ShopSection.Decoration);
        UpdateShopSectionState(ShopWidget.ShopSection.Manager);
    }

    /// <summary>
    /// A section shows NotSeen while any of its entries is NotSeen, otherwise PurchasedAndSeen;
    /// Unavailable and SeenNotPurchased entries alone leave the section without a dot.
    /// </summary>
    private void UpdateShopSectionState(ShopWidget.ShopSection shopSection)
    {
        var newItem = ShopDotHighlightData
            .Where(item => item.ShopSection == shopSection)
            .FirstOrDefault(item => item.State == DotHighlightState.NotSeen);

        var state = newItem != null ? DotHighlightState.NotSeen : DotHighlightState.PurchasedAndSeen;
        
        if (shopSection == ShopWidget.ShopSection.Equipment)
        {
            EquipmentSectionState.Value = state;
        }
        else if (shopSection == ShopWidget.ShopSection.Furniture)
        {
            FurnitureSectionState.Value = state;
        }
        else if (shopSection == ShopWidget.ShopSection.Decoration)
        {
            DecorationSectionState.Value = state;
        }
    }

    private void UpdateShopTuple(DotHighlightState dotHighlightState)
    {
        _windowTypeSubject.OnNext(new Tuple<WindowType, DotHighlightState>(WindowType.Shop, dotHighlightState));
    }

    /// <summary>
    /// The tasks dot lights when any daily task is completed but unclaimed, or when the current
    /// campaign day's reward is in any state other than Claimed. Example: all tasks claimed but
    /// today's reward unclaimed still publishes NotSeen.
    /// </summary>
    private void CheckIfAwardsPending()
    {
        var dailyTaskState = DotHighlightState.PurchasedAndSeen;
        var ids = _playerTasks.GetDailyTasks().Select(d => d.ID);
        foreach (var id in ids)
        {
            if (_playerTasks.IsTaskCompleted(id) &&
                !_playerTasks.IsRewardClaimFor(id))
            {
                dailyTaskState = DotHighlightState.NotSeen;
                break;
            }
        }
        
        var campaignRewardState = _campaginRewardsService.GetRewardStateForDay(_campaginRewardsService.GetCurrentDay());
            
        var dailyBonusState = campaignRewardState == RewardState.Claimed
            ? DotHighlightState.PurchasedAndSeen
            : DotHighlightState.NotSeen;

        if (dailyTaskState == DotHighlightState.NotSeen || dailyBonusState == DotHighlightState.NotSeen)
        {
            _windowTypeSubject.OnNext(new Tuple<WindowType, DotHighlightState>(
                WindowType.PlayerTasks, 
                DotHighlightState.NotSeen
            ));
        }
        else
        {
            _windowTypeSubject.OnNext(new Tuple<WindowType, DotHighlightState>(
                WindowType.PlayerTasks, 
                DotHighlightState.PurchasedAndSeen
            ));
        }
    }
}
