/*
 * Records the customer tier when subscribed and emits true once the tier rises above it. The
 * stream starts with false.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/TierChange")]
	internal class CheckTierChange : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var ascension = ServiceLocator.Instance.GetService<IAscensionService>();
			// The baseline is taken on each call, so a resubscription measures rises from the tier
			// at that moment.
			int startTier = ascension.CustomerTier.Value;

			return ascension.CustomerTier
				.Select(tier => tier > startTier)
				.StartWith(false);
		}
	}
}
