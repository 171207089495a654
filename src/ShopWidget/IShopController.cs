/*
 * Shop service: the current section as a ReactiveProperty, OpenShopAt with an index that defaults
 * to -1, and a flag that blocks clicks outside items.
 */
using UniRx;

namespace ShopWidget
{
    public interface IShopController : IService
    {
        ReactiveProperty<ShopSection> CurrentShopSection { get; }

        void OpenShopAt(ShopSection section, int index = -1);

        bool BlockNonItemClicks { get; set; }
    }
}
