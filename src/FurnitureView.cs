using UnityEngine;

/// <summary>
/// Lounge furniture customers use to recover stamina; shows a flying text when a use keeps the
/// customer in the gym.
/// </summary>
public class FurnitureView : UsableEntityView
{
    public Furniture Furniture => GetComponent<EntityView>().Entity as Furniture;

    public void ShowRetentionIndication()
    {
        _flyingTextService.ShowFlyingText(new FlyingTextOptions() {
            WorldPos = GetFlyingTextPoint(),
            Type = FlyingTextType.FurnitureRetention,
            Value = Furniture.RetentionChance
        });
    }
}
