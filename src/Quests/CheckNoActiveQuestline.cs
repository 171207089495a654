/*
 * Starts true when no quest is active, then relays whatever the quest service's
 * no-active-questline stream emits.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenuAttribute(menuName = "Quests/Check/NoActiveQuestline")]
  internal class CheckNoActiveQuestline : QuestCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      var questService = Singleton<ServiceLocator>.Instance.GetService<IQuestService>();
      return questService.OnNoActiveQuestline()
        .StartWith(!questService.IsActiveQuest());
    }
  }
}
