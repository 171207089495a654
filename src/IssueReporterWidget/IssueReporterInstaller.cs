/*
 * Builds the IssueReporterController with the serialized view, then calls base.Install so the
 * installer counts as installed and GetController returns this controller.
 */
using MVC;
using UnityEngine;

namespace IssueReporterWidget
{
    public class IssueReporterInstaller : Installer<IssueReporterController>
    {
        [SerializeField] private IssueReporterViewPresenter ViewPresenter = null;

        protected override void Install()
        {
            _controller = new IssueReporterController(ViewPresenter);

            base.Install();
        }
    }
}
