/*
 * Selection service that is late-initialised, ticked with unscaled time and destroyable. It holds
 * the selected regular customer and the selected entity view.
 */
namespace EntitySelection
{
    public interface IEntitySelectionService : IService, ILateInitializable, ITickableUnscaled, IDestroyable
    {
        RegularCustomer SelectedRegularCustomer { get; set; }
        ISelectableEntityView SelectedEntityView { get; set; }
    }
}
