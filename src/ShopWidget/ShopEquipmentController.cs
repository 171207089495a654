/*
 * Shop section for gym equipment. It loads equipment data from the shop model, shows each item's
 * usage time, stamina change, coin reward and competition stat, and places the equipment after
 * purchase.
 */
using Sections;

namespace ShopWidget
{
    public class ShopEquipmentController : ShopSectionController<GymEquipment>, IShopSectionController
    {
        public ShopEquipmentController(IShopViewPresenter viewPresenter) : base(viewPresenter)
        {
            _data = _shopModel.GetEquipmentData();
        }

        protected override ShopSection Section => ShopSection.Equipment;

        protected override void SetPropertiesForItem(int index)
        {
            IShopItemViewPresenter vp = _viewPresenter.GetItemAt(index);
            GymEquipment equipment = _data[index];
            UsableEntityData entity = equipment.Usable;

            // Use time and competition stat are cast to int before display, so any fractional part
            // is dropped.
            FormatPropertyToViewer(vp, PropertyType.UsageTime, (int)entity.UseTime);
            // Stamina change goes through its own formatter rather than the plain integer one.
            FormatStaminaProperty(vp, PropertyType.StaminaSpent, entity.StaminaChange);
            FormatPropertyToViewer(vp, PropertyType.CoinsEarned, equipment.CoinRewardOnUse);
            FormatPropertyToViewer(vp, PropertyType.CompetitionStat, (int)equipment.CompetitionStat);
        }

        protected override void ActionUponPurchase(int index)
        {
            _shopModel.PlaceEnity(_data[index]);
        }

        /// <summary>
        /// This explicit interface member forwards to the base lookup, so seen-item reporting in
        /// the shop controller can read this section's items.
        /// </summary>
        IPurchasable IShopSectionController.GetItemAt(int index)
        {
            return base.GetItemAt(index);
        }
    }
}
