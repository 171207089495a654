/*
 * Quest action asset that asks the tutorial focus service to clear the current focus.
 */
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Action/Unfocus")]
  public class ActionUnfocus : QuestAction {

    public override void Execute(Quest quest) {
      Singleton<ServiceLocator>.Instance.GetService<Tutorial.IFocusService>().Unfocus();
    }
  }
}
