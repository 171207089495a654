/*
 * Thin model for the shop sections. Item lists come from the settings service, and purchases go to
 * the entity or room placer service. Each service is looked up in the service locator on first use
 * and then cached, so constructing the model does no lookup.
 */
namespace ShopWidget
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ShopWidgetModel : IShopModel
    {
        #region Implementation of IShopModel

        public List<Furniture> GetFurnitureData()
        {
            return SettingsService.GetFurniture();
        }

        public List<GymEquipment> GetEquipmentData()
        {
            return SettingsService.GetGymEquipment();
        }

        public List<Decoration> GetDecorationData()
        {
            return SettingsService.GetDecorations();
        }

        public List<Room> GetRoomsData()
        {
            return SettingsService.GetRooms();
        }

        /// <summary>
        /// Accepts any PhysicalEntity; the furniture controller passes its items here.
        /// </summary>
        public void PlaceEnity(PhysicalEntity entity)
        {
            EntityPlacer.PlaceEntity(entity);
        }

        public void PlaceRoom(Room room)
        {
            RoomPlacer.PlaceRoom(room);
        }
        #endregion

        private ISettingsService _settingsService;
        private ISettingsService SettingsService
        {
            get
            {
                // The lookup is repeated on later reads for as long as the cached value stays
                // null.
                if (_settingsService == null)
                {
                    _settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
                }

                return _settingsService;
            }
        }

        private IEntityPlacerService _entityPlacer;
        private IEntityPlacerService EntityPlacer
        {
            get
            {
                // Same lazy lookup-and-cache as SettingsService, for the entity placer.
                if (_entityPlacer == null)
                {
                    _entityPlacer = Singleton<ServiceLocator>.Instance.GetService<IEntityPlacerService>();
                }

                return _entityPlacer;
            }
        }

        private IRoomPlacerService _roomPlacer;
        private IRoomPlacerService RoomPlacer
        {
            get
            {
                // Same lazy lookup-and-cache, for the room placer.
                if (_roomPlacer == null)
                {
                    _roomPlacer = Singleton<ServiceLocator>.Instance.GetService<IRoomPlacerService>();
                }

                return _roomPlacer;
            }
        }
    }
}
