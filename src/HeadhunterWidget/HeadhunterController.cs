/*
 * Runs the headhunter window, which shows a row of staff cards: hired staff first, then one
 * candidate for each staff type. It handles hiring, dismissing, rejecting, locating and paying to
 * reroll candidates. Opening the window through the window service's status property rebuilds it
 * in a fixed order: release the names of unsaved candidates, reload contracts, fill the cards,
 * refresh costs, then reorder. Card controllers and their view items are created lazily by index
 * and reused each time the window opens. Candidates that were flipped face up are kept in the
 * staff service's saved dictionary, so they survive reopening. Freshly rolled candidates hold
 * reserved names until the next cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using EntitySelection;
using Random = UnityEngine.Random;

namespace HeadhunterWidget
{
    public class HeadhunterController : IHeadHunterController, IService
    {
        private IConfirmationDialogBoxController _confirmationDialogBoxController;
        private IHeadhunterViewPresenter _viewPresenter;
        private IFreeContractViewPresenter _freeContractViewPresenter;

        private readonly IStaffService _staffService;
        private readonly ILevelXPService _levelXP;
        private readonly ICoinsService _coinService;
        private readonly INameService _nameService;
        private readonly IWindowService _windowService;
        private readonly IPurchaseService _purchaseService;
        
        private HeadhunterLevelData _currentHeadhunterData;
        /// <summary>
        /// Maps star levels 5 down to 2 to a 0–100 chance; OnLevelChanged sets it and RollStarValue
        /// reads it.
        /// </summary>
        private Dictionary<int, int> _currentStaffOdds;
        private List<HeadhunterLevelData> _headhunterData;
        private List<StaffData> _staffData;
        /// <summary>
        /// Candidates rolled during the current population, keyed by type; CleanUpWindow clears
        /// them and releases their names unless the type was saved.
        /// </summary>
        private Dictionary<StaffType, StaffHireOptions> _newStaffData;
        /// <summary>
        /// Rebuilt from the staff service's contracts by UpdateContracts; a key here means the type
        /// already has a hired member, which makes HireStaffMember ask before replacing.
        /// </summary>
        private Dictionary<StaffType, StaffHireOptions> _hiredStaffData;
        /// <summary>
        /// Card controllers by position; the list only grows and is reused across openings.
        /// </summary>
        private List<IStaffItemController> _staffItemControllers;
        private Dictionary<StaffType, string> _staffDescriptions;
        
        /// <summary>
        /// Cached by UpdateItemCosts and charged when a headhunt button is pressed.
        /// </summary>
        private int _costToFlip;
        /// <summary>
        /// Returns the staff service's own dictionary, so every write here changes the service's
        /// saved candidates directly.
        /// </summary>
        private Dictionary<StaffType, StaffHireOptions> SavedNewStaff => _staffService.SavedUnhiredStaff;

        private IConfirmationDialogBoxController ConfirmationDialogBoxController
        {
            get
            {
                if (_confirmationDialogBoxController == null)
                {
                    _confirmationDialogBoxController = Singleton<ServiceLocator>.Instance.GetService<IConfirmationDialogBoxController>();
                }
                return _confirmationDialogBoxController;
            }
        }

        public HeadhunterController(IHeadhunterViewPresenter viewPresenter, IFreeContractViewPresenter freeContractViewPresenter)
        {
            _viewPresenter = viewPresenter;
            _freeContractViewPresenter = freeContractViewPresenter;
            
            // The window starts hidden; the IsOpen subscription below shows it again if the window
            // service reports it open.
            viewPresenter.CloseMainWindow();

            _newStaffData = new Dictionary<StaffType, StaffHireOptions>();
            _hiredStaffData = new Dictionary<StaffType, StaffHireOptions>();
            _staffItemControllers = new List<IStaffItemController>();
            ActiveItem = new ReactiveProperty<StaffHireOptions>();
            
            var locator = Singleton<ServiceLocator>.Instance;
            _staffService = locator.GetService<IStaffService>();
            _levelXP = locator.GetService<ILevelXPService>();
            _coinService = locator.GetService<ICoinsService>();
            _nameService = locator.GetService<INameService>();
            _windowService = locator.GetService<IWindowService>();
            _purchaseService = locator.GetService<IPurchaseService>();
            var features = locator.GetService<Cloud.CloudLoadSaveService>().GetRequest<GetFeaturesRequest>();
            var settings = locator.GetService<ISettingsService>();

            IsOpen = _windowService.GetWindowStatus(WindowType.Headhunter);
            // A ReactiveProperty replays its current value on subscribe, so the window is set to
            // match at once; each later change opens and rebuilds the window or closes it. Every
            // subscription here is added to the view presenter, so it is disposed with it.
            IsOpen.Subscribe(open => 
            {
                if (open) OpenHeadhunterWindow();
                else CloseHeadhunterWindow();
            }).AddTo(_viewPresenter);
            _headhunterData = settings.GetHeadhunterData();

            // The rush-hour feature flag selects which staff table supplies the types, effects and
            // values.
            if (features.IsRushHourEnabled)
            {
                _staffData = settings.GetStaffDataRushHour();
            }
            else
            {
                _staffData = settings.GetStaffData();
            }
            _staffDescriptions = new Dictionary<StaffType, string>();
            // Dictionary.Add throws if the staff table lists a type twice.
            foreach (var data in _staffData)
            {
                _staffDescriptions.Add(data.Type, data.Effect);
            }
            
            // Any change in the number of awarded free contracts refreshes the contract counters
            // and the hired list.
            _staffService.AwardedContracts.ObserveCountChanged()
                .Subscribe(_ => UpdateContracts())
                .AddTo(_viewPresenter);
            // StartWith with no argument adds no value; the level property itself replays the
            // current level on subscribe, so OnLevelChanged runs once at once.
            _levelXP.Level.StartWith().Subscribe(OnLevelChanged)
                .AddTo(_viewPresenter);
            _viewPresenter.OnCloseButtonClicked().Subscribe(_ => IsOpen.Value = false)
                .AddTo(_viewPresenter);
            // Clicking the page background or scrolling collapses any open card options.
            _viewPresenter.CloseActiveItemButtonClicked.Subscribe(_ => CloseAllItems())
                .AddTo(_viewPresenter);

            _viewPresenter.OnScroll.Subscribe(_ => CloseAllItems())
                .AddTo(_viewPresenter);
        }
        
        public ReactiveProperty<StaffHireOptions> ActiveItem { get; private set; }
        private ReactiveProperty<bool> IsOpen { get; set; }

        /// <summary>
        /// When the window was closed, setting IsOpen to true rebuilds it synchronously, so the
        /// cards exist before they are indexed. When it is already open, the equal value raises no
        /// change and the existing cards are used. index must be below the card count.
        /// </summary>
        public void OpenHeadhunterItemOptionAt(int index)
        {
            IsOpen.Value = true;
            ShowItemHireOptions(_staffItemControllers[index]);
        }

        public void ForceFlipFaceUpAllItems()
        {
            // Candidate cards replace any saved entry for their staff type; hired cards are only
            // flipped.
            foreach (var controller in _staffItemControllers)
            {
                if (!controller.IsHired)
                    SavedNewStaff[controller.StaffType] = controller.GetHireOptions();
                
                controller.SetCardToFrontVisible();
            }
        }
        
        private void OnLevelChanged(int playerLevel)
        {
            // Picks the row whose Level equals the player level exactly. Costs are refreshed
            // afterwards because the flip cost depends on the experience needed.
            _currentHeadhunterData = _headhunterData.FirstOrDefault(d => d.Level == playerLevel);
            _currentStaffOdds = new Dictionary<int, int> 
            {
                {5, _currentHeadhunterData.Odds5Star},
                {4, _currentHeadhunterData.Odds4Star},
                {3, _currentHeadhunterData.Odds3Star},
                {2, _currentHeadhunterData.Odds2Star},
            };
            UpdateItemCosts();
        }
        
        private void CloseHeadhunterWindow()
        {
            _viewPresenter.CloseMainWindow();
        }

        private void CleanUpWindow()
        {
            // Names of rolled candidates stay reserved only while their type is saved; all others
            // are released so the name service can hand them out again.
            foreach (var item in _newStaffData)
            {
                if (!SavedNewStaff.ContainsKey(item.Value.Type))
                {
                    _nameService.UnreserveName(item.Value.Name);
                }
            }
            _newStaffData.Clear();
        }

        private void OpenHeadhunterWindow()
        {
            _viewPresenter.OpenMainWindow();
            PopulateHeadhunterWindow();
        }

        private void PopulateHeadhunterWindow()
        {
            // Cleanup runs first so LoadStaff's Add finds no leftover keys. Contracts come before
            // LoadStaff so the hired cards reflect current contracts. Costs follow LoadStaff so
            // newly created controllers receive them, and ordering comes last once IsHired is set.
            CleanUpWindow();
            UpdateContracts();
            LoadStaff();
            UpdateItemCosts();
            UpdateControllerOrder();
        }
        
        private int CalculateCostToFlip()
        {
            // With a divisor of 1 the cost equals ExperienceNeeded, raised to at least 1: 250
            // needed gives 250, and 0 gives 1.
            var levelsFromFirstUnlock = 1;
            // divide by zero exception check
            if (levelsFromFirstUnlock == 0)
                throw new UnityException("Attempting Division by 0");
            var flipCost = _levelXP.ExperienceNeeded / levelsFromFirstUnlock;
            if (flipCost < 1)
                flipCost = 1;
            return flipCost;
        }
        
        private void UpdateContracts()
        {
            _freeContractViewPresenter.UpdateAwardedContracts(
                _staffService.GetAwardedContracts(ContractLength.OneDay),
                _staffService.GetAwardedContracts(ContractLength.TwoDays),
                _staffService.GetAwardedContracts(ContractLength.ThreeDays));

            // Hired entries are built fresh each time, from a snapshot of the current contracts.
            var staffContracts = _staffService.StaffContracts.ToArray();
            _hiredStaffData.Clear();
            foreach (var contract in staffContracts)
            {
                // Hired entries get a zeroed three-slot cost array. Dictionary.Add throws if two
                // contracts share a staff type.
                _hiredStaffData.Add(contract.StaffType, new StaffHireOptions
                {
                    Type = contract.StaffType,
                    ContractCosts = new int[3],
                    Sex = contract.Sex,
                    StarLevel = contract.StarLevel,
                    Name = contract.Name,
                    Value = contract.Value,
                    CharacterVisualData = contract.CharacterVisualData,
                });
            }
        }
        
        private int RollStarValue()
        {
            // Each star level gets its own independent roll, from 5 downward. With odds 5:10,
            // 4:20, 3:30, 2:40, a 4-star result needs a miss on 5 (90%) and a hit on 4 (20%). If
            // all four rolls miss, the result is 1 star. Odds of 100 for 5 stars always give 5.
            for (var starLvl = 5; starLvl >= 2; starLvl--)
            {
                if (Random.Range(0, 100) < _currentStaffOdds[starLvl])
                {
                    return starLvl;
                }
            }
            
            return 1;
        }
        
        private IStaffItemController GetControllerAt(int index)
        {
            // LoadStaff requests indices in rising order from 0, so a missing index equals Count
            // and the append lands exactly there.
            if (index >= _staffItemControllers.Count)
            {
                _staffItemControllers.Add(InstantiateController(index));
            }
            return _staffItemControllers[index];
        }

        private IStaffItemController InstantiateController(int index)
        {
            var presenter = _viewPresenter.GetItemAt(index);
            var controller = new StaffItemController(presenter);
            
            // Each button stream captures this controller. The reject, locate and headhunt buttons
            // collapse every card before acting.
            presenter.HireButtonClicked.Subscribe(_ => OnControllerHireButtonClicked(controller))
                .AddTo(_viewPresenter);
            presenter.DayButtonClicked.Subscribe(_ => OnControllerContractButtonClicked(controller, ContractLength.OneDay))
                .AddTo(_viewPresenter);
            presenter.TwoDaysButtonClicked.Subscribe(_ => OnControllerContractButtonClicked(controller, ContractLength.TwoDays))
                .AddTo(_viewPresenter);
            presenter.ThreeDaysButtonClicked.Subscribe(_ => OnControllerContractButtonClicked(controller, ContractLength.ThreeDays))
                .AddTo(_viewPresenter);
            presenter.RejectButtonClicked.Subscribe(_ =>
                {
                    CloseAllItems();
                    OnControllerRejectButtonClicked(controller);
                })
                .AddTo(_viewPresenter);
            presenter.LocateButtonClicked.Subscribe(_ =>
                {
                    CloseAllItems();
                    OnControllerLocateButtonClicked(controller);
                })
                .AddTo(_viewPresenter);
            presenter.HeadhuntButtonClicked.Subscribe(_ =>
                {
                    CloseAllItems();
                    OnControllerHeadhuntButtonClicked(controller);
                })
                .AddTo(_viewPresenter);

            return controller;
        }

        private void OnControllerHireButtonClicked(IStaffItemController controller)
        {
            // A hired card's button asks to dismiss; a candidate's button opens its hire options.
            if (controller.IsHired)
            {
                ConfirmationDialogBoxController.ShowPopup(
                    "Confirm staff dismissal?", 
                       "Are you sure you want to dismiss " 
                    + controller.GetHireOptions().Name 
                    + "?", 
                         ()
                       => DismissStaff(controller));
            }
            else
            {
                ShowItemHireOptions(controller); 
            }
        }

        private void ShowItemHireOptions(IStaffItemController controller)
        {
            // Only one card has its options open at a time, and ActiveItem mirrors that card.
            CloseAllItems();
            controller.OpenOptions(true);
            ActiveItem.Value = controller.GetHireOptions();
        }

        private void OnControllerContractButtonClicked(IStaffItemController controller, ContractLength contractLength)
        {
            // ContractCosts is indexed by the enum's integer value, so every ContractLength value
            // must fit the array.
            var cost = controller.ContractCosts[(int)contractLength];

            void Action() => HireStaffMember(controller, contractLength);

            // A positive count of awarded free contracts of this length hires at once with no
            // charge. Otherwise the purchase pre-step receives the cost and the hire as its
            // callback.
            if (_staffService.GetAwardedContracts(contractLength) > 0)
            {
                Action();
            }
            else
            {
                _purchaseService.PurchasePreStep(cost, 0, Action, "headhunter");
            }
        }

        private void OnControllerRejectButtonClicked(IStaffItemController controller)
        {
            // Drops the saved candidate so the next rebuild rolls a fresh one for this type.
            SavedNewStaff.Remove(controller.GetHireOptions().Type);
            controller.Flip(false);
        }

        private void OnControllerHeadhuntButtonClicked(IStaffItemController controller)
        {
            // The candidate is rerolled only inside the purchase callback, then saved so it
            // persists and flipped face up.
            Action onContractPurchase = () =>
            {
                RefreshUnhiredStaff(controller);
                var headhunterHire = controller.GetHireOptions();
                SavedNewStaff[headhunterHire.Type] = headhunterHire;
                CloseAllItems();
                controller.Flip(true);
            };
            
            _purchaseService.Purchase(_costToFlip, 0, onContractPurchase, "headHunterUse", "other", "flippedItem");
        }

        private void OnControllerLocateButtonClicked(IStaffItemController controller)
        {
            var staff = _staffService.StaffMemberViews;
            // Selects the scene view of the first staff member whose contract type matches the
            // card; when nothing matches, nothing changes.
            foreach (var staffMemberView in staff)
            {
                if (staffMemberView.Contract.StaffType == controller.StaffType)
                {
                    var entitySelection = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionService>();
                    entitySelection.SelectedEntityView = staffMemberView.GetComponent<ISelectableEntityView>();
                    break;
                }
            }
        }

        private void HireStaffMember(IStaffItemController controller, ContractLength contractLength)
        {
            // The saved entry is removed before hiring so the type is rolled anew on the rebuild.
            // The rebuild repopulates every card from the updated contracts.
            void Hire()
            {
                SavedNewStaff.Remove(controller.GetHireOptions().Type);
                controller.Hire(contractLength);

                CleanUpWindow();
                PopulateHeadhunterWindow();
            }

            if (_hiredStaffData.ContainsKey(controller.StaffType))
            {
                var replacedStaffType = controller.StaffType;
               ConfirmationDialogBoxController.ShowPopup(
                    "Confirm staff replacement?",
                    "You already have a staff member in that position. Are you sure you want to replace them?", 
                    () =>
                   {
                       // Finds the hired card of the same type so its member is dismissed before
                       // the new hire.
                       DismissStaff(_staffItemControllers.FirstOrDefault(c => c.StaffType == replacedStaffType && c.IsHired));
                       Hire();
                   });
            }
            else
            {
                Hire();
            }
        }

        private void DismissStaff(IStaffItemController controller)
        {
            controller.Dismiss();
            // Removing the type here lets a later hire of the same type skip the replacement
            // prompt until contracts are reloaded.
            _hiredStaffData.Remove(controller.StaffType);
        }

        private void UpdateItemCosts()
        {
            _costToFlip = CalculateCostToFlip();
            // All cards receive the same array instance returned here, together with the current
            // coin balance and flip cost.
            var contractCosts = _staffService.CalculateContractCosts();

            foreach (var item in _staffItemControllers)
            {
                item.ContractCosts = contractCosts;
                item.UpdateCostAndFreeContracts(_coinService.Coins.Value);
                item.UpdateCostToFlipValue(_costToFlip);
            }
        }

        private void CloseAllItems()
        {
            var count = _staffItemControllers.Count;
            // Options are collapsed on every card, including ones not shown in this population.
            for (int i = 0; i < count; i++)
            {
                _staffItemControllers[i].OpenOptions(false);
            }
            ActiveItem.Value = null;
        }

        private void LoadStaff()
        {
            // Indices run on across both loops. With 2 hired members and 5 staff types, cards 0–1
            // are hired and cards 2–6 are candidates, so every type gets a candidate card even
            // when it is already hired.
            var itemIndex = 0;
            foreach (var item in _hiredStaffData)
            {
                var controller = GetControllerAt(itemIndex++);
                controller.InitItem(item.Value, _staffDescriptions[item.Value.Type], true, true);
            }

            foreach (var staffData in _staffData)
            {
                var controller = GetControllerAt(itemIndex++);
                var type = staffData.Type;
                // A saved candidate is shown again as is, with the fourth flag true; only fresh
                // rolls have it false.
                if (SavedNewStaff.ContainsKey(type))
                {
                    controller.InitItem(SavedNewStaff[type], _staffDescriptions[type], false, true);
                    continue;
                }
                var hireOptions = GenerateNewHireOptions(type, staffData);
                _newStaffData.Add(type, hireOptions);
                controller.InitItem(hireOptions, _staffDescriptions[hireOptions.Type], false, false);
            }
        }

        private StaffHireOptions GenerateNewHireOptions(StaffType staffType, StaffData staffData)
        {
            // A name is reserved as soon as it is rolled; the caller or cleanup is responsible for
            // releasing it.
            var starLevel = RollStarValue();
            var sex = (CustomerSex)Random.Range(0, 2);
            var contractCosts = _staffService.CalculateContractCosts();
            var name = _nameService.GenerateName(sex);
            _nameService.ReserveName(name);
            var item = CharacterVisualData.GenerateNewCharacterVisualData(false, sex, true);
            // Outfit and body shape depend on staff type; types not listed keep the generated
            // outfit with a normal body.
            item.BodyShape = BodyShapes.Normal;
            if (staffType == StaffType.Barista || staffType == StaffType.Janitor)
            {
                item.UsesApronOutfit = true;
            }
            else if (staffType == StaffType.Masseuse || staffType == StaffType.Receptionist)
            {
                item.UsesStaffOutfit = true;
            }
            else if (staffType == StaffType.PersonalTrainer)
            {
                item.UsesTrainerOutfit = true;
                item.BodyShape = BodyShapes.Athletic;
            }
            
            return new StaffHireOptions
            {
                Name = name,
                Type = staffType,
                Sex = sex,
                StarLevel = starLevel,
                Value = staffData.GetValueForStar(starLevel),
                ContractCosts = contractCosts,
                CharacterVisualData = item,
            };
        }

        private void RefreshUnhiredStaff(IStaffItemController controller)
        {
            // The saved candidate's name is released before its replacement is rolled.
            // GenerateNewHireOptions reserves the new name, and the headhunt callback saves the
            // result.
            var staffType = controller.GetHireOptions().Type;

            if (SavedNewStaff.ContainsKey(staffType))
            {
                _nameService.UnreserveName(SavedNewStaff[staffType].Name);
            }

            var newItem = GenerateNewHireOptions(staffType, _staffData.FirstOrDefault(data => data.Type == staffType));
            controller.UpdateHireOptions(newItem, _staffDescriptions[staffType]);
        }

        private void UpdateControllerOrder()
        {
            // Hired cards sort first because false orders before true, then cards sort by staff
            // type. Sibling indices follow that order.
            var orderedControllers = _staffItemControllers.OrderBy(c => !c.IsHired).ThenBy(c => c.GetHireOptions().Type);
            int count = orderedControllers.Count();
            for (int i = 0; i < count; i++)
            {
                var controller = orderedControllers.ElementAt(i);
                controller.SetSiblingIndex(i);
            }
        }
    }
}
