/*
 * Quest action asset that tells the regular-customer selection button controller, taken from the
 * service locator, to refresh its view presenter.
 */
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Action/UpdateRegularButton")]
  public class ActionUpdateRegularButton : QuestAction {

    public override void Execute(Quest quest) {
      Singleton<ServiceLocator>.Instance.GetService<RegularCustomerSelectionButton.RegularCustomerSelectionButtonController>()
        .UpdateViewPresenter();
    }
  }
}
