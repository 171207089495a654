/*
 * Drives one staff card in the headhunter widget. It holds the current StaffHireOptions, pushes
 * name, stars, formatted description, portrait and button states to the view presenter, and passes
 * hire and dismiss actions to the staff service. The constructor subscribes to the
 * awarded-contract count and to the coin balance, so free-contract badges, contract costs and the
 * headhunt cost refresh on their own; those subscriptions are tied to the view presenter. Hire
 * indexes ContractCosts by contract length, so the options must carry costs, set through InitItem,
 * UpdateHireOptions or the ContractCosts setter.
 */
using System;
using GameSparks.Api.Requests;
using UniRx;
using UnityEngine;

namespace HeadhunterWidget
{
    public partial class StaffItemController : IStaffItemController
    {
        private IStaffItemViewPresenter _viewPresenter;
        private IStaffService _staff;
        private ICoinsService _coins;
        private GetFeaturesRequest _features;
        /// <summary>
        /// Headhunt (flip) cost, set only through UpdateCostToFlipValue and compared with the coin
        /// balance whenever either changes; it stays at the int default of 0 until then.
        /// </summary>
        private int _costToFlip;
        private StaffHireOptions _staffHireOptions;
        /// <summary>
        /// Cleared at the start of every InitItem, so anything added to it belongs to the item
        /// currently shown on this reused card.
        /// </summary>
        private CompositeDisposable _disposables;
        
        public bool IsHired { get; private set; }
        public StaffType StaffType => _staffHireOptions.Type;
        /// <summary>
        /// Indexed by (int)ContractLength in Hire and by positions 0 to 2 in
        /// UpdateContractButtonsCost, so it needs at least three entries ordered one, two and three
        /// days; the setter writes into the current options object itself.
        /// </summary>
        public int[] ContractCosts
        {
            get => _staffHireOptions.ContractCosts;
            set => _staffHireOptions.ContractCosts = value;
        }

        public StaffItemController(IStaffItemViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            _staffHireOptions = new StaffHireOptions();

            _staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
            // Runs only when the number of awarded contracts changes, and then recounts them for
            // all three lengths.
            _staff.AwardedContracts.ObserveCountChanged().Subscribe(_ =>
            {
                UpdatePaymentMethods();
            }).AddTo(_viewPresenter);

            _coins = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
            // Runs on every change of the balance, so both the headhunt cost colour and the
            // contract cost colours follow the new amount.
            _coins.Coins.Subscribe(coins =>
            {
                UpdateCostToFlip(coins);
                UpdateContractButtonsCost(coins);
            }).AddTo(_viewPresenter);

            // Read once here; GetAdjustedDescription checks its IsRushHourEnabled flag on every
            // call.
            _features = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>().GetRequest<GetFeaturesRequest>();

            _disposables = new CompositeDisposable();
        }

        public void InitItem(StaffHireOptions staffHireOptions, string description, bool isHired = true, bool isFront = true)
        {
            // Dropped before the new options replace the old, so nothing from the previous item
            // keeps updating this card.
            _disposables.Clear();
            _staffHireOptions = staffHireOptions;
            IsHired = isHired;

            // The job title is the enum name in upper case, so Barista shows as "BARISTA".
            var jobTitle = _staffHireOptions.Type.ToString().ToUpper();
            var adjustedDescription = GetAdjustedDescription(staffHireOptions, description);
            var hireButtonText = IsHired ? "DISMISS" : "HIRE";

            _viewPresenter.InitItem(
                _staffHireOptions.Name,
                jobTitle,
                _staffHireOptions.StarLevel,
                adjustedDescription,
                hireButtonText,
                IsHired,
                isFront);

            // Take(1) applies only the first sprite the portrait stream emits and then ends the
            // subscription.
            staffHireOptions.Portrait.Take(1).Subscribe(sprite =>
            {
                _viewPresenter.SetPortrait(sprite);
            });

            // Unhired cards show costs and free-contract badges; hired cards show the remaining
            // contract time instead.
            if (!IsHired)
            {
                UpdateContractButtonsCost(_coins.Coins.Value);
                UpdatePaymentMethods();
            }
            else
            {
                SubscribeToTimeLeft();
            }
        }

        /// <summary>
        /// The hire button is disabled while the options panel is open and enabled again when it
        /// closes.
        /// </summary>
        public void OpenOptions(bool shouldOpen)
        {
            _viewPresenter.OpenOptions(shouldOpen);
            _viewPresenter.EnableHireButton(!shouldOpen);
        }

        public StaffHireOptions GetHireOptions()
        {
            return _staffHireOptions;
        }

        public void Dismiss()
        {
            _viewPresenter.SetActive(false);
            _staff.Dismiss(_staffHireOptions.Type);
        }

        /// <summary>
        /// Builds the contract from the current options. The cost is looked up by casting duration
        /// to an index, so the enum values must line up with the order of ContractCosts, and the
        /// timer starts at the full length returned by TimeUtil.
        /// </summary>
        public void Hire(ContractLength duration)
        {
            var contract = new StaffContract()
            {
                StaffType = _staffHireOptions.Type,
                Name = _staffHireOptions.Name,
                Value = _staffHireOptions.Value,
                Sex = _staffHireOptions.Sex,
                ContractLength = duration,
                TimeLeft = new ReactiveProperty<double>() { Value = TimeUtil.TimeFromContractLength(duration) },
                Cost = _staffHireOptions.ContractCosts[(int)duration],
                StarLevel = _staffHireOptions.StarLevel,
                CharacterVisualData = _staffHireOptions.CharacterVisualData
            };
            IsHired = true;
            _staff.Hire(contract);
            SubscribeToTimeLeft();
            _viewPresenter.SetToHired();
        }

        public void UpdateCostAndFreeContracts(long currentCoins)
        {
            UpdateContractButtonsCost(currentCoins);
            UpdatePaymentMethods();
        }
        
        /// <summary>
        /// Stores the cost, then redraws it against the current balance without waiting for a coin
        /// change.
        /// </summary>
        public void UpdateCostToFlipValue(int cost)
        {
            _costToFlip = cost;
            UpdateCostToFlip(_coins.Coins.Value);
        }

        /// <summary>
        /// Unlike InitItem, this leaves the hired state, job title, buttons and subscriptions
        /// untouched and only refreshes name, stars, description and portrait.
        /// </summary>
        public void UpdateHireOptions(StaffHireOptions staffHireOptions, string description)
        {
            _staffHireOptions = staffHireOptions;
            var adjustedDescription = GetAdjustedDescription(staffHireOptions, description);
            _viewPresenter.UpdateNameStarsDescription(_staffHireOptions.Name, _staffHireOptions.StarLevel, adjustedDescription);

            staffHireOptions.Portrait.Take(1).Subscribe(sprite =>
            {
                _viewPresenter.SetPortrait(sprite);
            });
        }

        public void Flip(bool toFront)
        {
            _viewPresenter.AnimateFlip(toFront);
        }
        
        public void SetSiblingIndex(int index)
        {
            _viewPresenter.SetSiblingIndex(index);
        }
        
        public void SetCardToFrontVisible()
        {
            _viewPresenter.SetCardToFrontVisible();
        }

        private string GetAdjustedDescription(StaffHireOptions staffHireOptions, string description)
        {
            // The value is shown larger on a second line; the suffix added below depends on the
            // staff type. For example, Value 5 for a barista ends as "5%".
            var adjustedDescription = $"<size=44>{description.ToUpper()}{System.Environment.NewLine}</size><size=60>{staffHireOptions.Value}";
            // Tracing the branches: a janitor with Value 3 ends as "300%", a receptionist ends
            // with "m" only when rush hour is enabled, a personal trainer gets no suffix, and
            // every other type gets "s".
            if (staffHireOptions.Type == StaffType.Janitor)
            {
                adjustedDescription += "00%";
            }
            else if (staffHireOptions.Type == StaffType.Barista)
            {
                adjustedDescription += "%";
            }
            else if (_features.IsRushHourEnabled && staffHireOptions.Type == StaffType.Receptionist)
            {
                adjustedDescription += "m";
            }
            else if (staffHireOptions.Type != StaffType.PersonalTrainer)
            {
                adjustedDescription += "s";
            }
            
            adjustedDescription += "</size>";
            return adjustedDescription;
        }

        private void UpdatePaymentMethods()
        {
            // The order OneDay, TwoDays, ThreeDays matches the pairs of payment-method objects the
            // view walks by index.
            var freeContractsCount = new int[] {
                _staff.GetAwardedContracts(ContractLength.OneDay),
                _staff.GetAwardedContracts(ContractLength.TwoDays),
                _staff.GetAwardedContracts(ContractLength.ThreeDays)
            };
            _viewPresenter.SetFreeContracts(freeContractsCount);
        }

        private void UpdateCostToFlip(long currentCoins)
        {
            // Affordable when the cost is at most the balance; cost 500 with 500 coins counts as
            // affordable.
            _viewPresenter.SetHeadhuntCost(
                CurrencyFormatter.CurrencyToString(_costToFlip),
                _costToFlip <= currentCoins);
        }

        private void UpdateContractButtonsCost(long currentCoins)
        {
            // Costs can be missing, for example on the empty options made in the constructor, and
            // the coin subscription may fire before InitItem; returning here avoids indexing a
            // null array.
            if (_staffHireOptions.ContractCosts == null)
            {
                return;
            }
            // Only the first three costs are checked, one for each contract length.
            var enoughCoins = new bool[] {
                _staffHireOptions.ContractCosts[0] <= currentCoins,
                _staffHireOptions.ContractCosts[1] <= currentCoins,
                _staffHireOptions.ContractCosts[2] <= currentCoins
            };
            _viewPresenter.SetContractCosts(_staffHireOptions.ContractCosts, enoughCoins);
        }
    }
}
