/// <summary>
/// Floor area kinds: corridor, gym, lounge, entrance and door connector pieces.
/// </summary>
public enum FloorType
{
    Corridor = 0,
    Gym = 1,
    Lounge = 2,
    Entrance = 3,
    DoorConnector = 4,
}
