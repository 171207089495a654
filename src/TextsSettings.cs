/*
 * Holds the list of ascension widget tip strings.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Texts", menuName = "Settings/Texts")]
public class TextsSettings : GymWorld.Settings
{
    public string[] AscensionWidgetTips;
}
