/*
 * Shop sections. Any is zero, so it is also the enum's default value.
 */
namespace ShopWidget
{
    public enum ShopSection
    {
        Any = 0,
        Equipment = 1,
        Furniture = 2,
        Decoration = 3,
        Manager = 4,
        Rooms = 5
    }
}
