/*
 * Highlights every collision point of each lounge floor in the gym, using HighlightColor and
 * highlight index 0, which ActionHideHighlightPosition clears.
 */
using UnityEngine;
using System.Linq;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/HighlightFurnitureFloorTiles")]
	public class ActionHighlightFurnitureFloorTiles : QuestAction
	{
		[SerializeField] private Color HighlightColor;
	
		public override void Execute(Quest quest)
		{
			var highlightService = Singleton<ServiceLocator>.Instance.GetService<IHighlightService>();
			var gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();

			// Points come from each floor's collision matrix at its current world position, and
			// SelectMany merges them into one array.
			var worldPositionsToHighlight = gymService.AllFloors
				.Where(entityView =>
				{
					var floor = entityView.Entity as Floor;
					return floor.FloorType == FloorType.Lounge;
				}
				).SelectMany(entityView => entityView.Entity.CollisionMatrix.GetWorldCollisionPoints(entityView.transform.position)).ToArray();
			
			highlightService.HiglightPositions(worldPositionsToHighlight, HighlightColor, 0);
		}
	}
}
