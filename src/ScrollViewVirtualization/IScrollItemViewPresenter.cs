/*
 * Minimal contract that lets a virtualized scroll list show or hide an item.
 */
namespace ScrollViewVirtualization
{
    public interface IScrollItemViewPresenter
    {
        void Activate(bool activate);
    }
}
