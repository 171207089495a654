/*
 * Floor contract: settable second-floor flag, current and other floor numbers, reactive floor,
 * per-object floor queries.
 */
using UnityEngine;
using UniRx;

public interface IFloorService : IService
{
	bool IsSecondFloor { get; set; }

	int CurrentFloor { get; } 

    int NotCurrentFloor { get; }

	ReactiveProperty<int> FloorChanged { get; }

	int GetFloor( GameObject gameObject );
	Vector3 GetCurrentFloorPosition();
	bool IsInCurrentFloorLayer( GameObject gameObject );

}
