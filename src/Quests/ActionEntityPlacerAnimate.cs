/*
 * Stores EndPosition as the focus service's tutorial target position. It starts no movement or
 * animation itself.
 */
using Tutorial;
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/EntityPlacerAnimate")]
	public class ActionEntityPlacerAnimate : QuestAction
	{
		[SerializeField] private Vector3 EndPosition;
	
		public override void Execute(Quest quest)
		{
			var focusService = Singleton<ServiceLocator>.Instance.GetService<IFocusService>();
			focusService.TutorialTargetPosition = EndPosition;
		}
	}
}
