/*
 * Displays a single RewardInfo entry.
 */
using MVC;
using Quests;

namespace DialogBox
{
    public interface IRewardDisplayViewPresenter : IBaseViewPresenter
    {
        void SetInfo( RewardInfo info );
    }
}
