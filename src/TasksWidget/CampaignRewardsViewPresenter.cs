/*
 * Spawns a fixed grid of reward cells when the component starts and lets callers reach each cell's
 * presenter by child index. It also toggles a section notification.
 */
namespace TasksWidget
{
    using UnityEngine;

    public class CampaignRewardsViewPresenter : MVC.BaseViewPresenter, ICampaignRewardsViewPresenter
    {
        [SerializeField]
        private Transform Grid;

        [SerializeField]
        private GameObject SectionNotification;

        [Header("Prefabs"), SerializeField]
        private GameObject RewardPrefab;

        private void Start()
        {
            // Creates 21 cells. They exist only after Start, so an index lookup before then, or
            // past the child count, finds no child.
            for (var i = 0; i < 21; i++)
            {
                Instantiate(RewardPrefab, Grid);
            }
        }

        public ICampaignRewardViewPresenter GetCampaignRewardViewPresenterAt(int index)
        {
            return Grid.GetChild(index).GetComponent<ICampaignRewardViewPresenter>();
        }

        public void ShowHideSectionNotification(bool show)
        {
            SectionNotification.SetActive(show);
        }
    }
}
