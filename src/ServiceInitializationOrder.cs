/// <summary>
/// Services are initialised in this order; the same order keeps their registration order.
/// </summary>
public enum ServiceInitializationOrder
{
    BeforePlayerLevelInit = -1,
    Default = 0
}
