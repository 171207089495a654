/*
 * Shop data source: lists of furniture, equipment, decorations and rooms, plus placement calls for
 * an entity or a room.
 */
using System.Collections.Generic;

namespace ShopWidget
{
    public interface IShopModel
    {
        List<Furniture> GetFurnitureData();
        List<GymEquipment> GetEquipmentData();
        List<Decoration> GetDecorationData();
        List<Room> GetRoomsData();
        void PlaceEnity(PhysicalEntity entity);
        void PlaceRoom(Room room);
    }
}
