/*
 * Once the player reaches LevelReached, stores game time plus RelativeTime in per-quest state.
 * After that it emits true whenever game time passes the stored moment.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	internal class RelativeTimeAfterLevelReachedCheck : QuestCheck
	{
		[SerializeField]
		int LevelReached;
		[SerializeField]
		float RelativeTime;

		public override IObservable<bool> OnCheckChanged(string id)
		{
			var state = ServiceLocator.Instance.GetService<QuestService>().GetQuestState<State>(id);
			var levelXp = ServiceLocator.Instance.GetService<ILevelXPService>();
			var timeController = ServiceLocator.Instance.GetService<ITimeController>();

			return Observable.CombineLatest(levelXp.Level, timeController.TimeSinceGameStart,
					(level, gameTime) =>
					{
						// A negative stored value marks "not yet reached". The emission that
						// records the time still returns false.
						if(state.GameTimeLevelReached < 0)
						{
							if(level >= LevelReached)
							{
								// For example, level reached at game time 100 with RelativeTime 30
								// stores 130, and true follows once game time exceeds 130.
								state.GameTimeLevelReached = gameTime + RelativeTime;
							}
							return false;
						}
						else
						{
							return gameTime > state.GameTimeLevelReached;
						}
					});
		}

		class State
		{
			public float GameTimeLevelReached;
			public State()
			{
				GameTimeLevelReached = -1;
			}
		}
	}
}
