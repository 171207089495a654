/*
 * Makes the headhunter controller force every item face up when the quest action runs.
 */
using UnityEngine;
using HeadhunterWidget;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/ActionFlipHeadhunterItemsUp")]
	public class ActionFlipHeadhunterItemsUp : QuestAction
	{
		public override void Execute(Quest quest)
		{
			Singleton<ServiceLocator>.Instance.GetService<IHeadHunterController>().ForceFlipFaceUpAllItems();
		}
	}
}
