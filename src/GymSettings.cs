/*
 * Sets the gym's maximum size, an agent type ID and the camera bound offsets.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "Gym", menuName = "Settings/Gym")]
public class GymSettings : GymWorld.Settings
{
    public Vector3 GymMaxSize = new Vector3(1000, 4, 1000);
    public int AgentTypeId;
    public SizeBounds CameraBoundsOffset = new SizeBounds(){Xbound = new Vector2(-5,5),Zbound = new Vector2(5,5)};
}
