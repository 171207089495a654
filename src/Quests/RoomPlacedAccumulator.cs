/*
 * Counts placed rooms in per-quest state and compares the running count to Value on each
 * placement. Nothing is emitted before the first placement.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/RoomPlacedAccumulator")]
	internal class RoomPlacedAccumulator : CheckValue<int>
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var state = ServiceLocator.Instance.GetService<QuestService>().GetQuestState<State>(id);
			var roomPlacer = ServiceLocator.Instance.GetService<IRoomPlacerService>();
			return roomPlacer.OnRoomPlaced()
				.Select(
					e =>
					{
						// The count is kept across subscriptions. With BiggerOrEqual and Value 3,
						// the third placement gives true.
						state.Accumulator++;
						return Operator.Compare(state.Accumulator, Value);
					}
				);
		}

		class State
		{
			public int Accumulator;
			public State()
			{
				Accumulator = 0;
			}
		}
	}
}
