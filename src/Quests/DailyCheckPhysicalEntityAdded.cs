/*
 * Emits false at first, then true whenever an entity is added to the gym.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/DailyCheckPhysicalEntityAdded")]
	public class DailyCheckPhysicalEntityAdded : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var gymService = ServiceLocator.Instance.GetService<IGymService>();
			return gymService.AllEntities.ObserveAdd().Select(_ => true).StartWith(false);
		}
	}
}
