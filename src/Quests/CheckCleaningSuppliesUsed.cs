/*
 * Passes once the cleaning supply count falls below the last remembered count, and emits a single
 * false if the service is absent.
 */
using UniRx;
using UnityEngine;
using RenneTro;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/CleaningSuppliesUsed")]
  internal class CheckCleaningSuppliesUsed : QuestCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      var cleaningSuppliesService = Singleton<ServiceLocator>.Instance.GetService<IRenneTroService>();
      if (cleaningSuppliesService == null) {
        return Observable.Return(false);
      }
      // -1 means no count has been seen yet, so the first value only sets the baseline. For counts
      // 5, 7, 6 the results are false (baseline 5), false (baseline 7), then true.
      int lastCount = -1;
      return cleaningSuppliesService.CleaningSupplies
        .Select(count => {
          if (lastCount == -1) {
            lastCount = count;
            return false;
          } else if (lastCount > count) {
            return true;
          } else {
            lastCount = count;
            return false;
          }
        });
    }

  }
}
