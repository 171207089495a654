/*
 * Emits whether a regular customer is selected, but only while the regular-select window is open;
 * while it is closed the value is false.
 */
using System;
using UnityEngine;
using UniRx;
using HeadhunterWidget;
using TournamentWindow;
using EntitySelection;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/RegularSelected")]
	internal class CheckRegularSelected : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var entitySelection = ServiceLocator.Instance.GetService<EntitySelectionService>();
			var windowService = ServiceLocator.Instance.GetService<IWindowService>();
			// Switch drops the per-frame polling whenever the window status changes. EveryUpdate
			// checks the selection once per frame, and DistinctUntilChanged passes on only the
			// frames where the answer flips.
			return windowService.GetWindowStatus(WindowType.RegularSelect)
				.Select(open => open ?
					Observable.EveryUpdate()
						.Select(_ => entitySelection.SelectedRegularCustomer != null)
						.StartWith(entitySelection.SelectedRegularCustomer != null)
						.DistinctUntilChanged() :
					Observable.Return(false))
				.Switch();
		}
	}
}
