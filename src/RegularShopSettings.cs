/*
 * Holds the hire and dismiss texts for the regular shop.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "RegularShopSettings", menuName = "Settings/RegularShop")]
public class RegularShopSettings : GymWorld.Settings
{
    public string HireText;
    public string DismissText;
}
