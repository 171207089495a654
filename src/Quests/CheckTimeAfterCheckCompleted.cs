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

		public override IObservable<bool> OnCheckChanged(string id)
		{
			var levelXP = ServiceLocator.Instance.GetService<ILevelXPService>();
			var timeController = ServiceLocator.Instance.GetService<ITimeController>();

			// Each true from the inner check starts a new timer in place of the last; emits true
			// once game time passes that moment plus TimeAfterQuestCheckEvent.
			return QuestCheckEvent.OnCheckChanged(id)
				.Where (conditionMet => conditionMet)
				.Select (_ => 
				{
					var currentTime = timeController.TimeSinceGameStart;
					// Example: inner check met at 100 with a delay of 5 passes when game time
					// exceeds 105.
					var timeWhenToPassTheCheck = currentTime.Value + TimeAfterQuestCheckEvent;

					return currentTime.Select(t => t > timeWhenToPassTheCheck);
				})
				.Switch();
		}
	}
}
