using System;
using UnityEngine;
using UniRx;
using RushHour;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/RushHourActive")]
	public class CheckRushHourActive : QuestCheck
	{
		/// <summary>
		/// This check is done irregardless if the player has the feature unlocked.
		/// Use in conjunction with CheckRushHourFeatureEnabled to check if the feature is unlocked.
		/// </summary>
		public override IObservable<bool> OnCheckChanged(string id)
		{
			// A missing rush hour service yields a single false instead of a null reference.
			var rushHourService = ServiceLocator.Instance.GetService<IRushHourService>();
			if (rushHourService == null)
			{
			    // Observable.Return emits once and completes, so this check never turns true
			    // later.
			    return Observable.Return(false);
			}
		    return rushHourService.IsRushHour;
		}
	}
}
