/*
 * Holds the wall prefab reference.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "WallService", menuName = "Settings/WallService")]
public class WallServiceSettings : GymWorld.Settings
{
    public GameObject WallPrefab;
}
