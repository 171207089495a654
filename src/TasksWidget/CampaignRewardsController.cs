/*
 * Builds the campaign rewards list once, in the constructor. For each reward model it fills the
 * view slot at the same index with the day number, one reward kind, the today marker and the
 * state, and wires the claim button. The section notification follows today's state when the list
 * is built and is hidden after any claim.
 */
namespace TasksWidget
{
    using UniRx;

    public class CampaignRewardsController
    {
        public CampaignRewardsController(ICampaignRewardsViewPresenter viewPresenter, ICampaingRewardsModelRepository modelRepo)
        {
            var rewards = modelRepo.GetCampaignRewards();
            for (var i = 0; i < rewards.Length; ++i)
            {
                var model = rewards[i];
                var rewardVP = viewPresenter.GetCampaignRewardViewPresenterAt(i);
                // Days are 1-based: index 0 shows day 1.
                rewardVP.SetDay(i+1);

                // Only the first positive reward is shown, checked in the order coins, gems, then
                // 1-, 2- and 3-day contracts. A model with both coins and gems shows only coins,
                // and a model with none sets no reward.
                if (model.CoinsReward > 0)
                {
                    rewardVP.SetCoinReward(model.CoinsReward);
                }
                else if(model.GemsReward > 0)
                {
                    rewardVP.SetGemReward(model.GemsReward);
                }
                else if (model.ContractDay1Reward > 0)
                {
                    rewardVP.SetContractReward(ContractLength.OneDay, model.ContractDay1Reward);
                }
                else if (model.ContractDay2Reward > 0)
                {
                    rewardVP.SetContractReward(ContractLength.TwoDays, model.ContractDay2Reward);
                }
                else if (model.ContractDay3Reward > 0)
                {
                    rewardVP.SetContractReward(ContractLength.ThreeDays, model.ContractDay3Reward);
                }

                rewardVP.SetIsCurrentDay(model.IsToday);

                // Any state other than Missed or Claimed is shown as future.
                if (model.State == CampainRewards.RewardState.Missed)
                {
                    rewardVP.SetMissed();
                }
                else if (model.State == CampainRewards.RewardState.Claimed)
                {
                    rewardVP.SetClaimed();
                }
                else
                {
                    rewardVP.SetFuture();
                }

                // The notification shows while today's reward is unclaimed.
                if (model.IsToday)
                {
                    viewPresenter.ShowHideSectionNotification(model.State != CampainRewards.RewardState.Claimed);
                }

                // A click claims through the model, marks the slot claimed and hides the
                // notification. The subscription is tied to the reward view presenter's lifetime
                // through AddTo.
                rewardVP.OnButtonClicked()
                    .Subscribe(_ => {
                        model.ClaimReward();
                        rewardVP.SetClaimed();
                        viewPresenter.ShowHideSectionNotification(false);
                    })
                    .AddTo(rewardVP);
            }
        }
    }
}
