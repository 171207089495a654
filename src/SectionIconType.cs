/// <summary>
/// Section icon kinds for equipment, furniture, decoration, manager and rooms.
/// </summary>
public enum SectionIconType
{
    Equipment,
    Furniture,
    Decoration,
    Manager,
    Rooms
}
