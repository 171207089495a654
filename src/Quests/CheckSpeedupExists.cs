/*
 * Passes the visit director's first-speed-up-enabled stream through unchanged, as this check's
 * result.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/SpeedupExists")]
	internal class CheckSpeedupExists : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var visitDirector = ServiceLocator.Instance.GetService<IVisitDirectorService>();
			return visitDirector.IsTheFirstSpeedupEnabled;
		}
	}
}
