/*
 * Defines a player task asset with a check, a description and rewards, and uses its Name as ID.
 * The description, progress and target each try, in order, a progress check, then a CheckAnd, then
 * fall back to a simple 0-or-1 completion.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/PlayerTask")]
	public class PlayerTask : ScriptableObject
	{
		[SerializeField]
		string Name;
        
		public QuestCheck Check;

		[Tooltip("Use {0} and {1} for formating")]
		[SerializeField]
		string Description;

		[SerializeField]
		Reward[] Rewards;

		public string ID { 
			get {
				return Name;
			}
		}

		public IObservable<string> OnDescriptionChange()
		{
			// A progress check formats the description itself. Otherwise the raw text is emitted
			// once.
			var progressCheck = Check as IProgressCheck;
			if (progressCheck != null)
			{
				return progressCheck.OnDescriptionChange(Description);
			}
				return Observable.Return(Description);
		}

		public IObservable<int> OnProgress()
		{
			var progressCheck = Check as IProgressCheck;
			if (progressCheck != null)
			{
				return progressCheck.OnProgress();
			}

			var taskService = ServiceLocator.Instance.GetService<IPlayerTasksService>();

			var checkAnd = Check as CheckAnd;
			if(checkAnd != null)
			{
				// Each child maps to 0 or 1. Every child starts at 1 if the task is already
				// completed, so CombineLatest has a value from each at once. For example, two of
				// three children met gives 2.
				var progressValues = checkAnd.Checks.Select(c => c.OnCheckChanged(ID)
						.Select(completed => completed ? 1 : 0).StartWith(taskService.IsTaskCompleted(ID) ? 1 : 0));
				return Observable.CombineLatest(progressValues).Select(progress => progress.Sum());
			}

			// Non-composite checks show 1 after this task's completion event and 0 before it.
			return taskService.OnTaskCompleted().Where(id => id == ID).Select(_ => 1)
				.StartWith(taskService.IsTaskCompleted(ID) ? 1 : 0);
		}

		/// <summary>
		/// The target follows the same branches as OnProgress: the check's own target, the number
		/// of children, or 1.
		/// </summary>
		public int GetProgressTarget()
		{
			var progressCheck = Check as IProgressCheck;
            if (progressCheck != null)
			{
				return progressCheck.GetTargetProgress();
			}
			
			var checkAnd = Check as CheckAnd;
			if(checkAnd != null)
			{
				return checkAnd.Checks.Length;
			}

			return 1;
		}

		public RewardInfo[] GetRewardInfo()
		{
			return Rewards.Select(r => r.GetRewardInfo()).ToArray();
		}

		public void Award()
		{
			// Each reward receives the task ID, and then the claim is tracked in analytics.
			Rewards.ForEach(r => r.Award(ID));
			ServiceLocator.Instance.GetService<IAnalyticsService>().TrackDailyClaimButton(ID);
		}
	}
}
