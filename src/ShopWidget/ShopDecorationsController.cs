/*
 * Shop section for decorations. It loads decoration data from the shop model, shows each item's
 * decoration type as a property and places the decoration after purchase.
 */
using Sections;

namespace ShopWidget
{
    public class ShopDecorationsController : ShopSectionController<Decoration>, IShopSectionController
    {
        private IMedalsService _medalsService;
        public ShopDecorationsController(IShopViewPresenter viewPresenter) : base(viewPresenter)
        {
            _data = _shopModel.GetDecorationData();
        }

        protected override ShopSection Section => ShopSection.Decoration;

        protected override void SetPropertiesForItem(int index)
        {
            IShopItemViewPresenter vp = _viewPresenter.GetItemAt(index);
            Decoration decoration = _data[index];

            // The type enum is displayed through its integer value.
            FormatPropertyToViewer(vp, PropertyType.DecorationType, (int)decoration.Type);
        }

        protected override void ActionUponPurchase(int index)
        {
            _shopModel.PlaceEnity(_data[index]);
        }

        /// <summary>
        /// This explicit interface member forwards to the base lookup, which is how the shop
        /// controller reaches items through IShopSectionController.
        /// </summary>
        IPurchasable IShopSectionController.GetItemAt(int index)
        {
            return base.GetItemAt(index);
        }
    }
}
