/*
 * Holds the deletion confirmation text, the share of the price returned on deletion, and the level
 * gates for picking up or deleting entities.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "Placement", menuName = "Settings/Placement")]
public class PlacementSettings : GymWorld.Settings
{
    public string ConfirmDeletionTitle;

    [TextArea(1, 5)]
    public string ConfirmDeletionContent;

    public float PercentOfPriceRedeemedOnDeletion = 0.25f;

    public int BlockEntityPickupUnderLevel = 3;
    public int BlockEntityDeleteUnderLevel = 5;
}
