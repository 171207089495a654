/*
 * Emits true once the customer tier rises above its value at subscription. The stream starts with
 * false.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/DailyCheckAscension")]
	public class DailyCheckAscension : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var ascension = ServiceLocator.Instance.GetService<IAscensionService>();
			int start = ascension.CustomerTier.Value;

			return ascension.CustomerTier
				.Select(tier => tier > start)
				.StartWith(false);
		}
	}
}
