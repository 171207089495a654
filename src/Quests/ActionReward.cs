/*
 * Grants each configured reward in order and collects its info. Then it shows one reward dialog
 * with MessageBoxText, so rewards are given before the player sees them.
 */
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/Reward")]
	public class ActionReward : QuestAction 
	{
		[SerializeField] string MessageBoxText;
		[SerializeField] Reward[] Rewards;

		public override void Execute(Quest quest)
		{
			RewardInfo[] info = new RewardInfo[Rewards.Length];

			for (int x = 0; x < info.Length; x++)
			{
				info[x] = Rewards[x].GetRewardInfoAndAward();
			}

			var dialogBoxController = Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>();
			dialogBoxController.ShowRewardDialogBox(MessageBoxText, info);
		}
	}
}
