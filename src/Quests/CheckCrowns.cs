/*
 * Compares the crown count with the configured value through the configured operator.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/Crowns")]
  internal class CheckCrowns : CheckValue<int> {

    public override IObservable<bool> OnCheckChanged(string id) {
      var crownService = Singleton<ServiceLocator>.Instance.GetService<ICrownsService>();
      var checkFunc = new System.Func<bool>(() =>
        Operator.Compare(crownService.Crowns.Value, Value));

      // Each crown emission re-reads the current value, and StartWith adds a result computed
      // immediately.
      var crownsStream = crownService.Crowns
        .Select(t => checkFunc())
        .StartWith(checkFunc());

      return crownsStream;
    }
  }
}
