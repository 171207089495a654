using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/DailyCheckRoomPlaced")]
	internal class DailyCheckRoomPlaced : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var roomPlacer = ServiceLocator.Instance.GetService<IRoomPlacerService>();
			// The first room placed after subscription completes the check.
			return roomPlacer.OnRoomPlaced().Select(_ => true).StartWith(false);
		}
	}
}
