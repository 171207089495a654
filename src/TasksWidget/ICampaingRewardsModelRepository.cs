/*
 * Supplies the campaign reward models as an array.
 */
namespace TasksWidget
{
    public interface ICampaingRewardsModelRepository
    {
        CampaignRewardModel[] GetCampaignRewards();
    }
}
