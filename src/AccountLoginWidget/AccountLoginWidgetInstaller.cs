/*
 * Builds the account login controller around the view presenter assigned in the inspector. It then
 * runs the base installer's Install step.
 */
using UnityEngine;

namespace AccountLoginWidget
{
    public class AccountLoginWidgetInstaller : MVC.Installer<AccountLoginWidgetController>
    {
        [SerializeField] private AccountLoginWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            _controller = new AccountLoginWidgetController(ViewPresenter);
            base.Install();
        }
    }
}
