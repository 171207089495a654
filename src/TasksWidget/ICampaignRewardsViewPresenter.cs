/*
 * View contract for the campaign rewards list: day views fetched by index and a section
 * notification toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace TasksWidget
{
    public interface ICampaignRewardsViewPresenter : MVC.IBaseViewPresenter
    {
        ICampaignRewardViewPresenter GetCampaignRewardViewPresenterAt(int index);
        void ShowHideSectionNotification(bool show);
    }
}
