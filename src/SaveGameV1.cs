/*
 * Holds a player's whole saved state: currencies and progress as reactive properties, plus one
 * state object per game service. The constructor gives each property a starting value except
 * LayoutData, CustomersState, ServerTime and ClientVersion, which are set from outside or by
 * PreSave. PreSave pulls live data into the save from the visit director, the level service and
 * the gym: regular customers' positions, customers in the middle of using equipment once the level
 * threshold is met, and the first floor's layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CampainRewards;
using RenneTro;
using Quests;
using static Quests.PlayerTasksService;
using static RegularCustomer;
using RegularShopWidget;
using RushHour;
using static Staff;
using Statistics;
using static TournamentAutoplay;
using UniRx;
using UnityEngine;

public class SaveGameV1
{
    public SaveGameV1()
    {
        // Tutorial progress starts at step 0.
        TutorialProgress = new ReactiveProperty<int>(0);
        
        // Gym
        Coins = new ReactiveProperty<long>();
        Gems = new ReactiveProperty<int>();
        // A new save begins at level 1 with zero experience; coins and gems take the type default
        // of zero.
        Level = new ReactiveProperty<int>(1);
        Experience = new ReactiveProperty<int>(0);
        Crowns = new ReactiveProperty<int>(0);
#pragma warning disable 618
        Prestige = new ReactiveProperty<int>(0);
        PrestigePool = new ReactiveProperty<float>(0);
#pragma warning restore 618
        CustomerTier = new ReactiveProperty<int>(0);
        
        TotalSpeedUps = new ReactiveProperty<int>();
        TimeSinceGameStart = new ReactiveProperty<float>();
        
        // Each service state starts as a new object. RegularCustomersState starts empty, so
        // PreSave's position loop does nothing until entries are added to it.
        StaffState = new StaffState();
        QuestsState = new QuestService.QuestServiceState();
        TasksState = new TasksServiceState();
        RegularShopControllerState = new RegularShopControllerState();
        RegularCustomersState = new List<RegularCustomerState>();
        DotHighlightServiceState = new DotHighlightService.State();
        MunicipalTournamentAutoplayState = new State();
        RushHourState = new RushHourService.State();
        RenneTroServiceState = new RenneTroService.State();
        CampaignServiceState = new CampaignRewardsService.State();
        GymStatisticsState = new GameStatisticsService.State();
        GymProfileState = new GymProfileService.State();
    }

    // KEEP COMPATIBLE
    public ReactiveProperty<int> Level { get; private set; }
    public ReactiveProperty<int> Experience { get; private set; }

    // KEEP COMPATIBLE
    public ReactiveProperty<int> TutorialProgress { get; private set; }

    //---------------------COMPATIBILITY------------------------
    public ReactiveProperty<long> Coins { get; private set; }
    public ReactiveProperty<int> Gems { get; private set; }
    /// <summary>
    /// Kept for saves from v1.0; the version upgrade reads Prestige.
    /// </summary>
    [Obsolete("Remove after v1.1 roll out")]
    public ReactiveProperty<int> Prestige { get; private set; }
    [Obsolete("Remove after v1.1 roll out")]
    public ReactiveProperty<float> PrestigePool { get; private set; }
    public ReactiveProperty<int> Crowns { get; private set; }
    public ReactiveProperty<int> CustomerTier { get; private set; }
    public ReactiveProperty<int> TotalSpeedUps { get; private set; }
    public ReactiveProperty<float> TimeSinceGameStart { get; private set; }
    
    /// <summary>
    /// Left null by the constructor; PreSave sets it from the gym's generated room data.
    /// </summary>
    public RoomFloor LayoutData { get; set; }
    //---------------------####################------------------------

    public StaffState StaffState { get; private set; }
    public QuestService.QuestServiceState QuestsState { get; private set; }
    public TasksServiceState TasksState { get; private set; }
    public RegularShopControllerState RegularShopControllerState { get; private set; }
    public List<RegularCustomerState> RegularCustomersState { get; private set; }
    /// <summary>
    /// Null until PreSave runs at or above the persistence level; below that level PreSave leaves
    /// any earlier array in place.
    /// </summary>
    public CustomerPersistData[] CustomersState { get; set; }
    public DotHighlightService.State DotHighlightServiceState { get; private set; }
    public State MunicipalTournamentAutoplayState { get; private set; }
    public RushHourService.State RushHourState { get; private set; }
    public RenneTroService.State RenneTroServiceState { get; private set; }
    public CampaignRewardsService.State CampaignServiceState { get; private set; }
    public GameStatisticsService.State GymStatisticsState { get; private set; }
    public GymProfileService.State GymProfileState { get; private set; }

    public DateTime ServerTime { get; set; }
    public string ClientVersion { get; set; }

    public void PreSave()
    {        
        var visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>(); 
        // Each saved regular customer is matched to a live one by Name, and the first match wins.
        // Entries with no live match keep their last stored position.
        foreach (var state in RegularCustomersState)
        {
            var regularCustomer = visitDirectorService.RegularCustomers.FirstOrDefault(c => c.Name == state.Name);
            
            if (regularCustomer == null)
            {
                continue;
            }

            state.Position = regularCustomer.Position;
        }

        var levelXpService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
        var customerPersistSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<VisitDirectorSettings>();
        
        // Example: with LevelNeededForPersistingCustomers at 5, level 4 leaves CustomersState
        // untouched and level 5 rebuilds it.
        if (levelXpService.Level.Value >= customerPersistSettings.LevelNeededForPersistingCustomers)
        {
            var customersState = new List<CustomerPersistData>();
            foreach (var customer in visitDirectorService.Customers)
            {
                // Only customers with time left on their equipment are kept; a countdown of 0 or
                // below is skipped.
                if (customer.StateEquipmentUse.UsageCountdown.Value <= 0)
                {
                    continue;
                }
                
                // The position saved is that of the equipment being used, not the customer's own,
                // together with the time left and the customer's look and sex.
                customersState.Add(new CustomerPersistData()
                {
                    Sex = customer.CustomerSex,
                    EquipmentPosition = customer.StateEquipmentUse.Target.transform.position,
                    TimeLeft = customer.StateEquipmentUse.UsageCountdown.Value,
                    VisualData = customer.VisualData
                });
            }
            // The array is rebuilt from scratch on each qualifying call, so customers from earlier
            // saves are dropped.
            CustomersState = customersState.ToArray();
        }

        var gym = Singleton<ServiceLocator>.Instance.GetService<Gym>();
        // Only the first floor of the generated room data is saved.
        LayoutData = gym.GenRoomData().Floors[0];
    }
}
