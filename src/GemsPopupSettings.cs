/*
 * Holds popup texts for gem offers and for the not-enough case, plus a coin-to-gem rate.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "GemsPopup", menuName = "Settings/GemsPopup")]
public class GemsPopupSettings : GymWorld.Settings
{
    public string Title;

    [TextArea(1, 5)]
    public string Contents;

    public string TitleNotEnoughHC;

    public string ContentsNotEnoughHC;

    /// <summary>
    /// At the default, 1000 coins equal one gem.
    /// </summary>
    [Space(10)]
    public int CoinsFor1Gem = 1000;
}
