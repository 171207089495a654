/*
 * Maps each JewelColor to a display color from the theme settings. The settings are loaded through
 * the settings service on first use and cached in a static field for every later call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minigames
{
    public static class MinigameExtensions
    {
        private static ThemeSettings _theme;

        /// <summary>
        /// Type1 to Type6 take StaminaType0Color to StaminaType5Color in order, Disabled is
        /// transparent, and any other value falls back to black.
        /// </summary>
        public static Color GetVisualColor(this JewelColor jewelColor)
        {
            switch (jewelColor)
            {
                case JewelColor.Type1:
                    return Theme.StaminaType0Color;
                case JewelColor.Type2:
                    return Theme.StaminaType1Color;
                case JewelColor.Type3:
                    return Theme.StaminaType2Color;
                case JewelColor.Type4:
                    return Theme.StaminaType3Color;
                case JewelColor.Type5:
                    return Theme.StaminaType4Color;
                case JewelColor.Type6:
                    return Theme.StaminaType5Color;
                case JewelColor.Disabled:
                    return Theme.TransparentColor;
                default:
                    return Color.black;
            }
        }
        
        private static ThemeSettings Theme
        {
            get
            {
                if (_theme == null)
                    _theme = ServiceLocator.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
                
                return _theme;
            }
        }
    }
}
