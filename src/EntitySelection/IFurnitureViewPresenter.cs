/*
 * Furniture panel that adds flavour and retention text to the equipment panel.
 */
namespace EntitySelection
{
    public interface IFurnitureViewPresenter : IEquipmentViewPresenter
    {
        void SetFurnitureFlavour( string text );
        void SetRetention( string text );
    }
}
