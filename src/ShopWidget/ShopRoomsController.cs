/*
 * Runs the rooms tab. It loads the rooms from the model, shows each room's description as its only
 * property row, and places the room through the model's PlaceRoom when bought.
 */
namespace ShopWidget
{
    public class ShopRoomsController : ShopSectionController<Room>, IShopSectionController
    {
        public ShopRoomsController(IShopViewPresenter viewPresenter) : base(viewPresenter)
        {
            _data = _shopModel.GetRoomsData();
        }

        #region Overrides of ShopSectionController<Room>

        protected override ShopSection Section { get { return ShopSection.Rooms; } }

        protected override void SetPropertiesForItem(int index)
        {
            var itemCanvasHandle = _viewPresenter.GetItemAt(index);

            var equipment = _data[index];
            // The 0 value is ignored for Description; the base formatter uses the description
            // string as the row text.
            FormatPropertyToViewer(itemCanvasHandle, PropertyType.Description, 0, equipment.Description);
        }

        protected override void ActionUponPurchase(int index)
        {
            _shopModel.PlaceRoom(_data[index]);
        }

        /// <summary>
        /// Forwards to the base GetItemAt, which returns null past the end of the list.
        /// </summary>
        IPurchasable IShopSectionController.GetItemAt(int index)
        {
            return GetItemAt(index);
        }

        #endregion
    }
}
