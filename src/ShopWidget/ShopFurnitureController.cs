/*
 * Runs the furniture tab of the shop. The constructor loads the furniture list from the shop
 * model, and the base class fills the cards and handles purchases. The overrides here add each
 * card's property rows and place the bought piece through the model.
 */
namespace ShopWidget
{
    public class ShopFurnitureController : ShopSectionController<Furniture>, IShopSectionController
    {
        public ShopFurnitureController(IShopViewPresenter viewPresenter) : base(viewPresenter)
        {
            _data = _shopModel.GetFurnitureData();
        }

        #region Implementation of ShopSectionController<Furniture>

        protected override ShopSection Section { get { return ShopSection.Furniture; } }

        protected override void SetPropertiesForItem(int index)
        {
            var itemCanvasHandle = _viewPresenter.GetItemAt(index);

            var equipment = _data[index];
            var usable = equipment.Usable;

            // UseTime is cast to int, so any fractional part is dropped before TimeUtil formats
            // it.
            FormatPropertyToViewer(itemCanvasHandle, PropertyType.UsageTime, (int) usable.UseTime);
            FormatStaminaProperty(itemCanvasHandle, PropertyType.StaminaRestored, usable.StaminaChange);
            FormatPropertyToViewer(itemCanvasHandle, PropertyType.RetentionPercent, equipment.RetentionChance);
            // The flavour enum goes through as an int; the base class casts it back to
            // FurnitureFlavors and upper-cases the name for the tag.
            FormatPropertyToViewer(itemCanvasHandle, PropertyType.Flavor, (int) equipment.Flavour);
        }


        protected override void ActionUponPurchase(int index)
        {
            // Hands the item to the model's PlaceEnity. The base PurchaseItem then closes the shop
            // window.
            _shopModel.PlaceEnity(_data[index]);
        }

        #endregion

        #region Implementation of IShopSectionController

        /// <summary>
        /// Explicit interface member that forwards to the base GetItemAt, which returns null for an
        /// index at or past the end of the list.
        /// </summary>
        IPurchasable IShopSectionController.GetItemAt(int index)
        {
            return GetItemAt(index);
        }

        #endregion
    }
}
