/*
 * Asks the rush hour service to show its rush widget through its tutorial entry point.
 */
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/RushWidgetShow")]
	internal class ActionRushWidgetShow : QuestAction
	{
		public override void Execute(Quest quest)
		{
			var rushHour = Singleton<ServiceLocator>.Instance.GetService<RushHour.IRushHourService>();
			rushHour.TutorialShowRushWidget();
		}
	}
}
