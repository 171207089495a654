/*
 * Holds build-wide debug switches, autosave counts and intervals, and connection timing values as
 * one ScriptableObject asset made from the Settings/Build menu. The initializers only set defaults
 * for a new asset, because values saved in the asset take over once it exists.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "Build", menuName = "Settings/Build")]
public class BuildSettings : GymWorld.Settings
{
    public bool DebugQuests;
    [Tooltip("Force load local save called save.json")]
    public bool DebugForceLoadLocal;
    public bool Quests = true;
    
    [Header("Debug Helpers")]
    public bool FPSCounter = true;
    public bool EnabledTimeController = true;
    
    [Header("Autoave")]
    public float AutosaveEveryInSeconds = 30;
    public int CloudSaveEverySave = 4;
    public int ImportantAutosaveAfterLevel = 10;
    
    [Header("Connection issues")]
    public float ReconnectIfMoreThanSecondsBetweenAppSuspends = 300;
    public float ReconnectCounterOnStartup = 15;
    public float RequestsTimeoutTime = 30;
}
