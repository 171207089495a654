/*
 * Creates the level widget's controller around the view presenter assigned in the inspector, once
 * the base Install has run.
 */
using MVC;
using UnityEngine;

namespace XPLevelWidget
{
    public class XPLevelWidgetInstaller : Installer<XPLevelWidgetController>
    {
        [SerializeField] private XPLevelWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            base.Install();
            _controller = new XPLevelWidgetController(ViewPresenter);
        }
    }
}
