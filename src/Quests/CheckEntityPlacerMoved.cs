/*
 * Passes once the entity placer has moved away from the position it held when the check was
 * subscribed.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/EntityPlacerMoved")]
  internal class CheckEntityPlacerMoved : QuestCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      var entityPlacerService = Singleton<ServiceLocator>.Instance.GetService<IEntityPlacerService>();

      Vector3 startPos = entityPlacerService.CurrentPosition.Value;

      // A squared distance above 0.01 means a move of more than 0.1 units. Moving back within that
      // range makes the result false again.
      return entityPlacerService.CurrentPosition.Select(pos => (pos - startPos).sqrMagnitude > 0.01f);
    }
  }
}
