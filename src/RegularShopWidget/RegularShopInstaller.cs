/*
 * Scene component that creates the shop controller with a new model repository before the base
 * install runs.
 */
using MVC;
using UnityEngine;

namespace RegularShopWidget
{
    public class RegularShopInstaller : Installer<RegularShopController>
    {
        [SerializeField] private RegularShopViewPresenter RegularShopViewPresenter;

        protected override void Install()
        {
            _controller = new RegularShopController(RegularShopViewPresenter, new RegularShopModelRepository());
            base.Install();
        }
    }
}
