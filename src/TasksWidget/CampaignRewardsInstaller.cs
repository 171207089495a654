/*
 * Scene installer for campaign rewards. It builds the controller from the serialized view
 * presenter and a new model repository, then calls base.Install. The controller is assigned before
 * the base call, the reverse of the shop installer's order.
 */
namespace TasksWidget
{
    using MVC;
    using UnityEngine;

    public class CampaignRewardsInstaller : Installer<CampaignRewardsController>
    {
        [SerializeField] private CampaignRewardsViewPresenter ViewPresenter;

        #region Overrides of Installer<CampaignRewardsController>

        protected override void Install()
        {
            _controller = new CampaignRewardsController(ViewPresenter, new CampaingRewardsModelRepository());
            base.Install();
        }

        #endregion
    }
}
