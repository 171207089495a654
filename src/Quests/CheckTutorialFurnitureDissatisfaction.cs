/*
 * Passes the visit director's want-furniture-bubble stream through as this check's result. The
 * Select leaves each value unchanged.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenuAttribute( menuName = "Quests/Check/TutorialFurnitureDissatisfaction")]
	internal class CheckTutorialFurnitureDissatisfaction : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged (string id)
		{
			var visitDirectorService = ServiceLocator.Instance.GetService<IVisitDirectorService>();
			return visitDirectorService.WantFurnitureBubbleAppeared
				.Select((appeared) => appeared);
		}
	}
}
