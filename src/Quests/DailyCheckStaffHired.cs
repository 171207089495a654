using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/DailyCheckStaffHired")]
	internal class DailyCheckStaffHired : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var staffService = ServiceLocator.Instance.GetService<IStaffService>();
			// Only contracts added after subscription count as a hire.
			return staffService.StaffContracts.ObserveAdd().Select(_ => true).StartWith(false);
		}
	}
}
