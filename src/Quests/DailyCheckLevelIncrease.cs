/*
 * Records the player level on subscribing and emits true once the level exceeds it. The stream
 * starts with false.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/DailyCheckLevelIncrease")]
	internal class DailyCheckLevelIncrease : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var levelXP = ServiceLocator.Instance.GetService<ILevelXPService>();
			int startLevel = levelXP.Level.Value;

			return levelXP.Level
				.Select(l => l > startLevel)
				.StartWith(false);
		}
	}
}
