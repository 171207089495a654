/*
 * Emits true for each new regular result whose second tuple item is positive, and false otherwise.
 * The stream starts with false.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/DailyCheckCustomerPlayedMinigame")]
	internal class DailyCheckCustomerPlayedMinigame : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var competitions = ServiceLocator.Instance.GetService<ICompetitionsService>();
			return competitions.OnRegularNewResult().Select(tuple =>
			{
				var result = tuple.Item2;
				return result > 0;
			}).StartWith(false);
		}
	}
}
