/*
 * Gem shop window that opens or closes by a flag and returns item views by index.
 */
using MVC;

namespace HardCurrencyShop
{
    public interface IHardCurrencyShopViewPresenter : IBaseWindowViewPresenter
    {
        void Open( bool shouldOpen );
        IHardCurrencyItemViewPresenter GetItemAt( int index );
    }
}
