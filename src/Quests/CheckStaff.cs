/*
 * True while a contract exists for the configured staff type. It is rechecked whenever the number
 * of staff contracts changes, and also emits once right away.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/StaffExists")]
	internal class CheckStaff : QuestCheck
	{
		[SerializeField]
		StaffType staffType;

		public override IObservable<bool> OnCheckChanged(string id)
		{
			var staffService = ServiceLocator.Instance.GetService<Staff>();
			Func<bool> checkFunc = () => staffService.GetContractFor(staffType) != null;
			// The count-change event is only a trigger; checkFunc does the lookup again, so
			// replacing a contract without a count change emits nothing.
			return staffService.State.StaffContracts.ObserveCountChanged(false).Select(_ => checkFunc()).StartWith(checkFunc());
		}
	}
}
