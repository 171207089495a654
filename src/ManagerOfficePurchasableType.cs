/// <summary>
/// Two kinds of manager office purchase: Evolvable at 0 and Consumable at 1.
/// </summary>
public enum ManagerOfficePurchasableType
{
    Evolvable,
    Consumable
}
