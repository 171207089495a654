/*
 * Rewards content body: sets the description text and creates one reward display view per call.
 */
using MVC;

namespace DialogBox
{
    public interface IRewardsContentViewPresenter : IBaseViewPresenter
    {
        void SetDescription( string text );
        IRewardDisplayViewPresenter InstantiateRewardDisplayView();
    }
}
