/*
 * Centres the camera tracking service on the fixed world position TargetPos set on the asset.
 */
using UnityEngine;

namespace Quests
{
	[CreateAssetMenuAttribute(menuName = "Quests/Action/MoveCameraTo")]
	internal class ActionMoveCameraTo : QuestAction
	{
		[SerializeField] private Vector3 TargetPos;

		public override void Execute(Quest quest)
		{
			var cameraTrackingService = Singleton<ServiceLocator>.Instance.GetService<ICameraTrackingService>();
			cameraTrackingService.FocusOn(TargetPos);
		}
	}
}
