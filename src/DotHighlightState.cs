/// <summary>
/// Notification dot states: unavailable, purchased and seen, seen but not purchased, not seen.
/// </summary>
public enum DotHighlightState
{
    Unavailable = 0,
    PurchasedAndSeen = 1,
    SeenNotPurchased = 2,
    NotSeen = 3,
}
