/*
 * Window contract for the regular shop: a single flag opens or closes it, item views are fetched
 * by index, and all item views can be disabled at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace RegularShopWidget
{
    public interface IRegularShopViewPresenter : MVC.IBaseWindowViewPresenter, MVC.IBaseViewPresenter
    {
        IRegularItemViewPresenter GetRegularItemViewPresenterAt(int index);

        void Open(bool shouldOpen);
        void DisableAllItemViewPresenters();
    }
}
