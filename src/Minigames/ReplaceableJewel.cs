/*
 * One grid cell that stores its JewelColor and tints its sprite to match.
 */
using UnityEngine;

namespace Minigames
{
    public class ReplaceableJewel : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer Picture;

        private JewelColor _jewelColor;

        /// <summary>
        /// Keeps the stored color and the tint in step.
        /// </summary>
        public void SetColor(JewelColor jewelColor)
        {
            _jewelColor = jewelColor;
            Picture.color = jewelColor.GetVisualColor();
        }

        public JewelColor GetColor()
        {
            return _jewelColor;
        }
    }
}
