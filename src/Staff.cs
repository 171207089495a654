/*
 * Manages staff contracts and the staff objects in the scene. Contracts live in the save game's
 * StaffState. LateInit charges offline time and spawns one object per staff type still under
 * contract, and Tick counts every contract down. EndContract dismisses the object, frees the name
 * and drops the contract, both when time runs out and on dismissal. Hiring and extending go
 * through the purchase service, though a hire can consume an awarded contract of the same length
 * instead. Init must run before LateInit, which needs the services, save data and spawn parent set
 * up there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI;
using UnityEngine;
using UniRx;

public class Staff : IStaffService, ITickable, IInitializable, ILateInitializable, IService
{
    /// <summary>
    /// Live staff objects. There is at most one per staff type, since both spawn paths check the
    /// type before instantiating.
    /// </summary>
    readonly List<StaffMemberView> _staffMembers = new List<StaffMemberView>();
    /// <summary>
    /// Objects whose contract ended stay here until StaffMemberAboutToBeDestroyed removes them.
    /// </summary>
    readonly List<StaffMemberView> _dismissedStaffMembers = new List<StaffMemberView>();

    ILevelXPService _levelXPService;
    HeadhunterSettings _headhunterSettings;
    IGymService _gym;
    IVisitDirectorService _visitDirectorService;
    INameService _nameService;
    IAnalyticsService _analytics;
    StaffSettings _staffSettings;
    PlayerCloudData _playerCloudData;

    /// <summary>
    /// Reads through the loaded save data on every access, so it is only usable after Init.
    /// </summary>
    public StaffState State { get { return _playerCloudData.SaveGame.StaffState; } }
    [Serializable]
    public class StaffState
    {
        public ReactiveCollection<StaffContract> StaffContracts;
        public Dictionary<StaffType, HeadhunterWidget.StaffHireOptions> SavedUnhiredStaff;
        public ReactiveCollection<ContractLength> AwardedContracts;
        public ReactiveProperty<string> PersonalTrainerAssignment;
        public TrainingStyle PersonalTrainerTrainingStyle;
        public ReactiveProperty<float> JanitorCleaningTimer;

        public StaffState()
        {
            StaffContracts = new ReactiveCollection<StaffContract>();
            AwardedContracts = new ReactiveCollection<ContractLength>();
            PersonalTrainerAssignment = new ReactiveProperty<string>();
            SavedUnhiredStaff = new Dictionary<StaffType, HeadhunterWidget.StaffHireOptions>();
            JanitorCleaningTimer = new ReactiveProperty<float>(0);
        }
    }

    Transform _staffParent;

    public void Init()
    {
        var services = Singleton<ServiceLocator>.Instance;
        _gym = services.GetService<IGymService>();
        _visitDirectorService = services.GetService<IVisitDirectorService>();
        _nameService = services.GetService<INameService>();
        _analytics = services.GetService<IAnalyticsService>();
        _playerCloudData = services.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();

        // A new empty object at the origin parents every spawned staff member.
        _staffParent = new GameObject().transform;

        _staffParent.name = "Staff";
        _staffParent.position = Vector3.zero;

        _staffSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<StaffSettings>();
    }

    public void LateInit()
    {
        var cloudData = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
        // Offline seconds are charged before anything spawns. A contract with 100 seconds left
        // after 150 offline seconds ends here without ever appearing.
        double offlineTime = cloudData.SecondsPassedSinceSave;

        // Iterating backwards keeps the index valid when EndContract removes the current contract.
        for (var i = State.StaffContracts.Count - 1; i >= 0; --i)
        {
            var contract = State.StaffContracts[i];
            // Every saved name is reserved first, including ones whose contract ends below, where
            // EndContract releases it again.
            _nameService.ReserveName(contract.Name);

            contract.TimeLeft.Value -= offlineTime;

            if (contract.TimeLeft.Value <= 0)
            {
                EndContract(contract);
                continue;
            }

            var exists = _staffMembers.Any(m => m.Contract.StaffType == contract.StaffType);
            if (!exists)
            {
                var staffMember = InstantiateStaffGameObjectForContract(contract);
                staffMember.SetStartingPos();
            }
        }
    }

    public void Tick(float deltaTime)
    {
        for (var i = State.StaffContracts.Count - 1; i >= 0; --i)
        {
            var contract = State.StaffContracts[i];
            contract.TimeLeft.Value -= deltaTime;
            if(contract.TimeLeft.Value <= 0)
            {
                EndContract(contract);
            }
        }
    }

    public TrainingStyle PersonalTrainerTrainingStyle {
        get
        {
            return State.PersonalTrainerTrainingStyle;
        }

        set
        {
            State.PersonalTrainerTrainingStyle = value;
        }
    }

    public ReactiveCollection<StaffContract> StaffContracts
    {
        get
        {
            return State.StaffContracts;
        }
    }

    public ReactiveCollection<ContractLength> AwardedContracts
    {
        get
        {
            return State.AwardedContracts;
        }
    }

    public List<StaffMemberView> StaffMemberViews
    {
        get
        {
            return _staffMembers;
        }
    }

    public List<StaffMemberView> DismissedStaffMemberViews
    {
        get
        {
            return _dismissedStaffMembers;
        }
    }

    public Dictionary<StaffType, HeadhunterWidget.StaffHireOptions> SavedUnhiredStaff
    {
        get
        {
            return State.SavedUnhiredStaff;
        }
    }

    public ReactiveProperty<float> JanitorCleaningTimer
    {
        get
        {
            return State.JanitorCleaningTimer;
        }
    }

    public void Hire(StaffContract contract)
    {
        // Adds the contract to the saved list, replacing any contract of the same staff type.
        AddContract(contract);

        // Runs once the hire is paid for. It sets fresh extension prices, then either gives an
        // existing staff object of this type the new contract or spawns one, and finally records
        // the hire.
        Action replaceOrInstantiate = () =>
        {
            UpdateExtensionPrices(contract);

            // Replace instantiated staff game object with new contract info
            var staffMember = _staffMembers
                .FirstOrDefault(m => m.Contract.StaffType == contract.StaffType);
            if (staffMember)
            {
                staffMember.Contract = contract;
            }
            else
            {
                // Instantiate actual staff game object
                InstantiateStaffGameObjectForContract(contract);
            }

            _analytics.TrackStaffHire(contract.StaffType, contract.ContractLength);
        };

        // An awarded contract of the same length pays for the hire instead, and one award is
        // consumed.
        if (GetAwardedContracts(contract.ContractLength) > 0)
        {
            State.AwardedContracts.Remove(contract.ContractLength);
            replaceOrInstantiate();

            return;
        }

        var purchaseService = Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>();

        purchaseService.Purchase(
                contract.Cost, 
                0, 
                replaceOrInstantiate, 
                "employeeContract", 
                contract.StaffType.ToString(),
                "-");
    }

    public void Dismiss(StaffType staffType)
    {
        EndContract(State.StaffContracts.FirstOrDefault(contract => contract.StaffType == staffType));

        if (staffType == StaffType.Janitor)
        {
            // Dismissing the janitor also stops any cleaning countdown still running.
            JanitorCleaningTimer.Value = 0;
        }
    }

    public void ExtendContract(StaffContract contract, ContractLength extension)
    {
        // Prices exist for all three lengths once a hire has run UpdateExtensionPrices on this
        // contract.
        var extensionCost = contract.ExtensionCosts[extension];

        Action extendContract = () =>
        {
            // Adds the extension's duration to the remaining time, switches the contract length
            // and rerolls the price for that length only.
            contract.TimeLeft.Value += TimeUtil.TimeFromContractLength(extension);
            contract.ContractLength = extension;
            UpdateExtensionPrices(contract, extension);
        };

        var purchaseService = Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>();

        purchaseService.Purchase(
            extensionCost, 
            0, 
            extendContract, 
            "employeeContractExtend", 
            contract.StaffType.ToString(),
            "employeeContract");

    }

    public StaffContract GetContractFor(StaffType staffType)
    {
        foreach (var contract in State.StaffContracts)
        {
            if (contract.StaffType == staffType)
                return contract;
        }

        return null;
    }

    /// <summary>
    /// Finds the regular whose name matches the saved assignment, or null when none matches.
    /// </summary>
    public RegularCustomer GetAssigneeForTrainer() {
        return _visitDirectorService.RegularCustomers.FirstOrDefault(r => r.Name == State.PersonalTrainerAssignment.Value);
    }
    public T GetStaffView<T>() where T : StaffMemberView
    {
        return _staffMembers.OfType<T>().FirstOrDefault();
    }

    public void AssignTrainerTo(RegularCustomer customer)
    {
        // Stores the customer's name rather than the object; null clears the assignment.
        if (customer != null)
        {
            State.PersonalTrainerAssignment.Value = customer.Name;
        }
        else {
            State.PersonalTrainerAssignment.Value = null;

        }
    }

    public void AwardContractReward(ContractLength reward, int amount)
    {
        // Each award adds one entry, so an amount of 3 adds three entries, which
        // GetAwardedContracts then counts.
        for (int i = 0; i < amount; i++)
        {
            State.AwardedContracts.Add(reward);
        }
    }

    public int GetAwardedContracts(ContractLength length)
    {
        return State.AwardedContracts.Where(r => r == length).Count();
    }

    public void StaffMemberAboutToBeDestroyed(StaffMemberView staffMember)
    {
        _dismissedStaffMembers.Remove(staffMember);
    }

    // Calculate base price for contract for each length
    public int[] CalculateContractCosts()
    {
        // Use is modelled on a manually created curve - set the starting point in an equation that matches this.
        int maxUse = 15;
        if(maxUse == 0)
        {
            throw new UnityException("Attempting Division by 0");
        }

        int boughtContracts = 10;
        int level = LevelXPService.Level.Value;

        if(level < 5)
        {
            level = 5;
        }

        int price0 = (int)(((float)level * HeadhunterSettings.LevelCostMultiplier / maxUse) *
                       (1 + ((float)boughtContracts / HeadhunterSettings.BoughtContractsDivisor)));

        // GetBasePriceForHire indexes this array by the ContractLength value cast to int.
        return new int[]
        {
            price0,
            (int)(price0 * 2.5f),
            price0 * 4
        };
    }

    void AddContract(StaffContract contract)
    {
        // Keeps one contract per staff type by removing the old one first.
        StaffContract contractOfType = State.StaffContracts.FirstOrDefault(c => c.StaffType == contract.StaffType);
        if (contractOfType != null)
        {
            State.StaffContracts.Remove(contractOfType);
        }

        State.StaffContracts.Add(contract);
    }

    StaffMemberView InstantiateStaffGameObjectForContract(StaffContract contract)
    {
        // The prefab list is indexed by the StaffType value cast to int, so its order must match
        // that enum.
        var staffMemberPrefab = _staffSettings.StaffMembersPrefabs[(int)contract.StaffType];
        
        var staffMemberGameObject = UnityEngine.Object.Instantiate(staffMemberPrefab, _gym.SpawnPoint.position, Quaternion.identity, _staffParent);
        var staffMember = staffMemberGameObject.GetComponent<StaffMemberView>();
        staffMember.Contract = contract;
        _staffMembers.Add(staffMember);
        return staffMember;
    }

    int GetBasePriceForHire(ContractLength contractLength)
    {
        var contractCosts = CalculateContractCosts();
        return contractCosts[(int)contractLength];
    }

    /// <summary>
    /// Rerolls each length's extension price by a random percentage, and onlyFor limits the reroll
    /// to one length.
    /// </summary>
    void UpdateExtensionPrices(StaffContract contract, ContractLength? onlyFor = null)
    {
        if (contract.ExtensionCosts == null)
        {
            contract.ExtensionCosts = new Dictionary<ContractLength, int>();
        }

        // Walks the first three ContractLength values, matching the three prices from
        // CalculateContractCosts.
        for (var i = 0; i < 3; i++)
        {
            var l = (ContractLength)i;
            if (onlyFor.HasValue && onlyFor.Value != l)
            {
                continue;
            }

            var extensionCost = contract.ExtensionCosts;
            if (!extensionCost.ContainsKey(l))
            {
                // A missing price starts from the current hire price for that length.
                extensionCost.Add(l, GetBasePriceForHire(l));
            }

            // The roll is a percent change: a roll of -10 gives 0.9, so a price of 200 becomes
            // 180. Repeated rolls compound on the stored price.
            var posOrNeg = (100 + DiceRoller.Roll(_staffSettings.ContractExtensionDiceRoll)) / 100f;

            extensionCost[l] = (int)(extensionCost[l] * posOrNeg);
            Debug.LogFormat("#Staff# {0} price extension changed to {1}", l, extensionCost[l]);
        }
    }

    void EndContract(StaffContract contract)
    {
        // Any staff object of this type is dismissed and moved to the dismissed list, so it stays
        // tracked until it reports its own destruction.
        var staffMember = _staffMembers
            .FirstOrDefault(m => m.Contract.StaffType == contract.StaffType);
        if (staffMember)
        {
            staffMember.Dismiss();
            _staffMembers.Remove(staffMember);
            _dismissedStaffMembers.Add(staffMember);
        }

        if (contract.StaffType == StaffType.PersonalTrainer) {
            // Clearing the assignment also stops the trainer view following anyone, since it
            // observes this value.
            AssignTrainerTo(null);
        }

        _nameService.UnreserveName(contract.Name);
        State.StaffContracts.Remove(contract);
    }

    ILevelXPService LevelXPService
    {
        get
        {
            if (_levelXPService == null)
            {
                _levelXPService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            }

            return _levelXPService;
        }
    }

    HeadhunterSettings HeadhunterSettings
    {
        get
        {
            if (_headhunterSettings == null)
            {
                _headhunterSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<HeadhunterSettings>();
            }

            return _headhunterSettings;
        }
    }
}
