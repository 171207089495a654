/*
 * Handles one piece of gym equipment as a usable spot for customers. It decides from stamina type
 * and value whether a regular may pick the machine or queue for it. When a use finishes, it
 * records the stats and pays coins, with a bonus for the customer's preferred equipment and
 * scaling by gym cleanliness. The payout is shown as floating text and tracked in analytics.
 * Services are fetched in Start, so payouts depend on Start having run.
 */
using System;
using UniRx;
using UnityEngine;
using RenneTro;

public class GymEquipmentView : UsableEntityView {
    private ISoundService _soundService;
    private IStaffService _staffService;
    private ICoinsService _coins;
    private IRenneTroService _renneTro;
    
    /// <summary>
    /// Resolved from the EntityView on every access.
    /// </summary>
    public GymEquipment GymEquipment => GetComponent<EntityView>().Entity as GymEquipment;

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();

        _coins = ServiceLocator.Instance.GetService<ICoinsService>();
        _soundService = ServiceLocator.Instance.GetService<ISoundService>();
        _staffService = ServiceLocator.Instance.GetService<IStaffService>();
        _renneTro = ServiceLocator.Instance.GetService<IRenneTroService>();
    }

    /// <summary>
    /// Stamina must be positive. If the stamina type equals the machine's change type, the value
    /// after the change must stay at zero or above: stamina 3 with a change of -5 gives -2, so the
    /// answer is false. Otherwise the stamina type must rank above the change type.
    /// </summary>
    public override bool CanBeSelectedForUse(RegularCustomer regular) {
        if (regular.Stamina.Value <= 0)
            return false;
        if (regular.Stamina.Type == GymEquipment.Usable.StaminaChange.Type && regular.Stamina.Value + GymEquipment.Usable.StaminaChange.Value >= 0)
            return true;
        return regular.Stamina.Type > GymEquipment.Usable.StaminaChange.Type;
    }

    public override bool CanBeAddedToRegularQueue(RegularCustomer regular) {
        bool canBeAdded = base.CanBeAddedToRegularQueue(regular);
        if (!canBeAdded)
            return false;
        UsableEntityData usableData = GymEquipment.Usable;
        // Unlike selection, queueing only needs a type that is not lower plus positive stamina; it
        // does not check the value after the change.
        if (regular.Stamina.Type < usableData.StaminaChange.Type)
            return false;
        return regular.Stamina.Value > 0;
    }

    public override void UsedEquipment()
    {
        RegularCustomer regular = _currentCustomer as RegularCustomer;
        if (regular)
        {
            regular.Stats.UsedEquipment(GymEquipment);
        }
        base.UsedEquipment();
        int coins = GymEquipment.CoinRewardOnUse;
        Customer c = _currentCustomer as Customer;
        if (c && c.PreferredEquipment != null && c.PreferredEquipment.EquipmentName == Equipment.Name && !c.PreferredEquipment.Satisfied)
        {
            // Integer division: a reward of 5 becomes 5 + 2 = 7 while the customer's
            // preferred-equipment goal is not yet satisfied.
            coins += GymEquipment.CoinRewardOnUse / 2;
        }
        if (_renneTro != null) {
            // Passed through the cleanliness penalty when that service exists.
            coins = _renneTro.IncomeRecalculate(coins);
        }
        Collect(coins);
        _analytics.TrackCoinsSource("machineIncome", "other", coins);
    }

    public void Collect(int coins)
    {
        // Both the coin and XP texts, and their analytics, use the amount Add returns rather than
        // the requested coins.
        int totalCollected = _coins.Add(CoinsVerb.Earn, coins, true);
        _soundService.PlaySfx("CoinsCollect");

        _flyingTextService.ShowFlyingText(new FlyingTextOptions() {
            WorldPos = SpawnFylingTextPos.transform.position,
            Type = FlyingTextType.Coins,
            Value = totalCollected
        });
        _flyingTextService.ShowFlyingText(new FlyingTextOptions() {
            WorldPos = SpawnFylingTextPos.transform.position,
            Type = FlyingTextType.Xp,
            Value = totalCollected
        });

        _analytics.TrackXpSource("machineIncome", "other", totalCollected);
        _analytics.TrackCoinsCollect(totalCollected);
    }
}
