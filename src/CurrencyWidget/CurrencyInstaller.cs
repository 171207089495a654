/*
 * Builds the currency controller in Install, after the base install step, and passes it the view
 * presenter assigned in the inspector.
 */
namespace CurrencyWidget
{
    using UnityEngine;
    using MVC;

    class CurrencyInstaller : Installer<CurrencyController>
    {
        [SerializeField]
        private CurrencyViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new CurrencyController(ViewPresenter);
        }
    }
}
