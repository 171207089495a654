/*
 * Creates the section controller from the inspector-assigned section views after the base install
 * step.
 */
using MVC;
using UnityEngine;

namespace Sections
{
    public class SectionInstaller : Installer<SectionController>
    {
        [SerializeField]
        private SectionViewPresenter[] ViewPresenters;

        protected override void Install()
        {
            base.Install();

            _controller = new SectionController(ViewPresenters);
        }
    }
}
