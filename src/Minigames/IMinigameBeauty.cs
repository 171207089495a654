/*
 * Jewel colors and the drag contract for the beauty minigame. A drag starts with a position, color
 * and start point, then moves, replaces a jewel, hides the dragged sprite and queries the lock.
 */
using UnityEngine;

namespace Minigames
{
    public enum JewelColor
    {
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
        /// <summary>
        /// Max comes after the six Type members, and Disabled follows it.
        /// </summary>
        Max,
        Disabled
    }

    public interface IMinigameBeauty
    {
        void DragJewel( Vector2 position );
        void StartDragJewel( Vector3 pos, JewelColor jewelColor, Vector2 startPos );
        void ReplaceJewel( ReplaceableJewel replaceableJewel );
        void HideDraggableSprite();
        bool IsDraggingLocked();
    }
}
