using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/TimeAfterCheckCompleted")]
	internal class CheckTimeAfterCheckCompleted : QuestCheck
	{
		[SerializeField]
		QuestCheck QuestCheckEvent;
		[SerializeField]
		float TimeAfterQuestCheckEvent;

		/// <summary>
		/// Shared by every subscription to this asset, so each new trigger overwrites the deadline.
		/// </summary>
		float _timeWhenToPassTheCheck;

		public override IObservable<bool> OnCheckChanged(string id)
		{
			var levelXP = ServiceLocator.Instance.GetService<ILevelXPService>();
			var timeController = ServiceLocator.Instance.GetService<ITimeController>();

			// Each true from the inner check starts a timer; emits true once game time passes that
			// moment plus TimeAfterQuestCheckEvent.
			return QuestCheckEvent.OnCheckChanged(id)
				.Where (conditionMet => conditionMet)
				.SelectMany (_ => 
				{
					var currentTime = timeController.TimeSinceGameStart;
					// Example: inner check met at 100 with a delay of 5 passes when game time
					// exceeds 105.
					_timeWhenToPassTheCheck = currentTime.Value + TimeAfterQuestCheckEvent;

					return currentTime.Select(t => t > _timeWhenToPassTheCheck);
				});
		}
	}
}
