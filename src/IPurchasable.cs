/// <summary>
/// Purchasable item exposing a name, a display name and purchasable entity data.
/// </summary>
public interface IPurchasable
{
    string GetName();
    string GetDisplayName();
    PurchasableEntityData GetPurchasable();
}
