/// <summary>
/// Where a room may be placed, with NoRestriction at 0 as the default.
/// </summary>
public enum RoomRestriction
{
    NoRestriction,
    Floor1Only,
    Floor2Only,
    Floor1Foundation
}
