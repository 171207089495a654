/*
 * Writes ShouldDisable to the shop controller's BlockNonItemClicks flag. The setting remains until
 * something else changes it, so a paired action with false is needed to undo it.
 */
using UnityEngine;
using ShopWidget;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/DisableShopNonItemClicks")]
	public class ActionDisableShopNonItemClicks : QuestAction
	{
		[Tooltip("Disables non-item clicks in the shop if true, reenables them if false")]
		[SerializeField] private bool ShouldDisable;

		public override void Execute(Quest quest)
		{
			var shopService = Singleton<ServiceLocator>.Instance.GetService<IShopController>();
			shopService.BlockNonItemClicks = ShouldDisable;
		}
	}
}
