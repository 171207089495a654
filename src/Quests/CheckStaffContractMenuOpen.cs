/*
 * Waits for the head-hunter controller service to be registered. It then emits whether that
 * controller's active item matches the configured staff type.
 */
using System;
using UnityEngine;
using UniRx;
using HeadhunterWidget;

namespace Quests
{
	[CreateAssetMenuAttribute(menuName = "Quests/Check/StaffContractMenuOpen")]
	internal class CheckStaffContractMenuOpen : QuestCheck
	{
		[SerializeField]
		private StaffType staffType;

		public override IObservable<bool> OnCheckChanged(string id)
		{

			return ServiceLocator.Instance.OnServiceRegistered<IHeadHunterController>()
				.SelectMany(headhunter => headhunter.ActiveItem.Select(item => item != null && item.Type == staffType));
		}
	}
}
