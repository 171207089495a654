/*
 * Compares the number of regular customers with the configured value.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/RegularCustomersCount")]
  internal class CheckRegularCustomersCount : CheckValue<int> {

    public override IObservable<bool> OnCheckChanged(string id) {
      var visitDirector = Singleton<ServiceLocator>.Instance.GetService<VisitDirector>();
      // Passing true makes the current count emit at subscription, so the check has a result
      // before any change.
      return visitDirector.RegularCustomers.ObserveCountChanged(true)
        .Select(regularsCount => Operator.Compare(regularsCount, Value));
    }
  }
}
