/*
 * Hides the highlight with index 0, the index ActionHighlightFurnitureFloorTiles uses for its
 * tiles.
 */
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/HideHighlightPosition")]
	public class ActionHideHighlightPosition : QuestAction
	{
		public override void Execute(Quest quest)
		{
			var highlightService = Singleton<ServiceLocator>.Instance.GetService<IHighlightService>();
			highlightService.HideHighlight(0);
		}
	}
}
