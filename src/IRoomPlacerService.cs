/*
 * Places a room and exposes a Unit stream for placement events.
 */
using System;
using UniRx;

public interface IRoomPlacerService : IService
{
    void PlaceRoom(Room room);
    IObservable<Unit> OnRoomPlaced();
}
