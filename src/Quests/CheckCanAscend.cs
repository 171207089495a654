/*
 * Passes when the ascension service says the current crown count allows ascending, and is
 * re-evaluated on each crown value the crowns service emits.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/CanAscend")]
  internal class CheckCanAscend : QuestCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      var ascensionService = Singleton<ServiceLocator>.Instance.GetService<IAscensionService>();
      var crownService = Singleton<ServiceLocator>.Instance.GetService<ICrownsService>();
      return crownService.Crowns
        .Select(crowns => ascensionService.CanAscend(crowns));
    }
  }
}
