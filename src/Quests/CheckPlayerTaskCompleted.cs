/*
 * Passes when the named player task is already completed, or when it completes later.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenuAttribute(menuName = "Quests/Check/PlayerTaskCompleted")]
  public class CheckPlayerTaskCompleted : QuestCheck {
    [SerializeField] string DailyName;

    public override IObservable<bool> OnCheckChanged(string id) {
      var playerTasksService = Singleton<ServiceLocator>.Instance.GetService<IPlayerTasksService>();
      // Trimming stops stray spaces in the serialized name from breaking the equality match.
      var trimmedName = DailyName.Trim();
      // After the starting value, this stream only ever emits true.
      var playerTaskCompletedStream = playerTasksService.OnTaskCompleted()
          .Where(completedTask => completedTask == trimmedName)
          .Select(_ => true);

      var dailyCompleted = playerTasksService.IsTaskCompleted(trimmedName);
      return playerTaskCompletedStream.StartWith(dailyCompleted);
    }
  }
}
