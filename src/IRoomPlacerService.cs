using System;
using UniRx;

public interface IRoomPlacerService : IService
{
    void PlaceRoom(Room room);
    /// <summary>
    /// Qualified as UniRx.IObservable because System is also imported.
    /// </summary>
    UniRx.IObservable<Unit> OnRoomPlaced();
}
