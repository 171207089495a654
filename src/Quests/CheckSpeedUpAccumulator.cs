/*
 * Emits, for each total-speed-up value from the visit director, whether it compares to Value under
 * Operator.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/CustomerSpeedUpAccumulator")]
	internal class CheckSpeedUpAccumulator : CheckValue<int>
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var visitDirector = ServiceLocator.Instance.GetService<IVisitDirectorService>();
			return visitDirector.TotalSpeedUps.Select(speedUps => Operator.Compare(speedUps, Value));
		}
	}
}
