/*
 * Follows the completion status of the quest named by QuestID in the quest service's status
 * dictionary.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/QuestCompleted")]
  internal class CheckQuestComponentCompleted : QuestCheck {

    [QuestGUIDCheck]
    public string QuestID;

    public override IObservable<bool> OnCheckChanged(string id) {
      var questService = Singleton<ServiceLocator>.Instance.GetService<QuestService>();

      // Starts with the current completion status, then emits the stored value when the key is
      // first added.
      var addEvent = questService.State.QuestsStatus.ObserveAdd()
        .Where(e => { var key = e.Key; return key.Equals(QuestID); })
        .Select(e => { var key = e.Key; var value = e.Value; return value; })
        .StartWith(() => questService.IsQuestCompleted(QuestID));

      // Replacing the key's value emits the new value, so a status set back to false is reported
      // too.
      var replaceEvent = questService.State.QuestsStatus.ObserveReplace()
        .Where(e => { var key = e.Key; return key.Equals(QuestID); })
        .Select(e => { var key = e.Key; var value = e.NewValue; return value; });

      return Observable.Merge(addEvent, replaceEvent);
    }
  }
}
