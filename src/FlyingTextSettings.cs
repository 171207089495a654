/*
 * Provides the floating text prefab and its motion: how far and how long it rises, and how long it
 * hangs.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "FlyingText", menuName = "Settings/FlyingText")]
public class FlyingTextSettings : GymWorld.Settings
{
    public GameObject FlyingTextPrefab;
    public float MoveUpDistance = 1;
    public float MoveUpTime = 2;
    public float HangTime = 0.5f;
}
