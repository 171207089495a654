using UniRx;
using UnityEngine;

/// <summary>
/// Which level of the gym is shown. Levels above the ground sit 3 units higher each, as the gym
/// builds them; only the ground level is built at present.
/// </summary>
public class FloorService : IFloorService
{
    const float FloorHeight = 3f;

    public ReactiveProperty<int> FloorChanged { get; } = new ReactiveProperty<int>(0);

    public bool IsSecondFloor
    {
        get { return FloorChanged.Value == 1; }
        set { FloorChanged.Value = value ? 1 : 0; }
    }

    public int CurrentFloor => FloorChanged.Value;

    public int NotCurrentFloor => 1 - FloorChanged.Value;

    public int GetFloor(GameObject gameObject)
    {
        return gameObject.transform.position.y >= FloorHeight - 0.01f ? 1 : 0;
    }

    public Vector3 GetCurrentFloorPosition()
    {
        return new Vector3(0f, CurrentFloor * FloorHeight, 0f);
    }

    public bool IsInCurrentFloorLayer(GameObject gameObject)
    {
        return GetFloor(gameObject) == CurrentFloor;
    }
}
