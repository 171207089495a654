/// <summary>
/// Five gem chest products, numbered 0 to 4.
/// </summary>
public enum Purchasable
{
    GemChest1,
    GemChest2,
    GemChest3,
    GemChest4,
    GemChest5
}
