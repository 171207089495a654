/*
 * Runs each configured quest action once, in array order and synchronously, on the same quest.
 */
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/CompositeAction")]
	public class ActionCompositeAction : QuestAction
	{
		[SerializeField] private QuestAction[] QuestActions;

		public override void Execute(Quest quest)
		{
			for (int i = 0; i < QuestActions.Length; i++)
			{
				QuestActions[i].Execute(quest);
			}
		}
	}
}
