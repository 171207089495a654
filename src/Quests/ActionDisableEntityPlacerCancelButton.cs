/*
 * Writes ShouldDisable to the entity placer's flag that turns off cancelling for purchased
 * objects. The flag keeps its value until another action writes it.
 */
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/DisableEntityPlacerDeleteButton")]
	public class ActionDisableEntityPlacerCancelButton : QuestAction
	{
		[Tooltip("Disables the delete button of entity placer for bought items, reenables it if false")]
		[SerializeField] private bool ShouldDisable;

		public override void Execute(Quest quest)
		{
			var entityService = Singleton<ServiceLocator>.Instance.GetService<IEntityPlacerService>();
			entityService.DisableCancelOnPurchasedObject = ShouldDisable;
		}
	}
}
