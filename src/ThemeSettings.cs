/*
 * Collects UI colours by area. Two accessors choose a card colour for VIP or regular items.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Theme", menuName = "Settings/Theme")]
public class ThemeSettings : GymWorld.Settings
{
    #region Main Colors
    [Header("General")]
    public Color MainColor1;
    public Color MainColor2;
    public Color InactiveColor;
    public Color InactiveColorBrighter;
    public Color NegativeColor;
    public Color CoinsColor;
    public Color TransparentColor;
    #endregion

    #region GymColors
    [Header("Gym")]
    public Color HighlightTint;
    #endregion

    #region Customers
    [Header("Customers")]
    public Color StrainInjuredColor;
    public Color VipShopCardMainColor;
    public Color VipShopCardInactiveColor;
    #endregion

    #region FlyingTextWidget
    [Header("FlyingTextWidget")]
    public Color PositiveIconColor;
    public Color NegativeIconColor;
    #endregion
    
    #region Stamina
    /// <summary>
    /// The six stamina colours, numbered 0 to 5, are separate fields rather than an array.
    /// </summary>
    [Header("Stamina")]
    public Color StaminaType0Color;
    public Color StaminaType1Color;
    public Color StaminaType2Color;
    public Color StaminaType3Color;
    public Color StaminaType4Color;
    public Color StaminaType5Color;
    #endregion

    #region Accessors Method
    /// <summary>
    /// VIP cards get VipShopCardMainColor and all others get MainColor1, so the general main colour
    /// is also the regular card colour.
    /// </summary>
    public Color GetMainCardColor(bool isVip)
    {
        if (isVip)
        {
            return VipShopCardMainColor;
        }

        return MainColor1;
    }

    /// <summary>
    /// The inactive state splits the same way: VIP cards use their own inactive colour, and others
    /// share the general InactiveColor.
    /// </summary>
    public Color GetInactiveCardColor(bool isVip)
    {
        if (isVip)
        {
            return VipShopCardInactiveColor;
        }

        return InactiveColor;
    }
    #endregion
}
