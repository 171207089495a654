/*
 * Exposes the active hire option reactively, opens an item's options by index, and forces every
 * item face up.
 */
using UniRx;

namespace HeadhunterWidget
{
    public interface IHeadHunterController : IService
    {
        ReactiveProperty<StaffHireOptions> ActiveItem { get; }
        void OpenHeadhunterItemOptionAt( int index );
        void ForceFlipFaceUpAllItems();
    }
}
