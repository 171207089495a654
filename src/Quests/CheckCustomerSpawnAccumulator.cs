/*
 * Counts customers added to the visit director after subscription and compares the running total
 * with the configured value.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenuAttribute(menuName = "Quests/Check/CustomerSpawnAccumulator")]
  internal class CheckCustomerSpawnAccumulator : CheckValue<int> {

    public override IObservable<bool> OnCheckChanged(string id) {
      // The counter is kept in quest state that the quest service looks up by id.
      var state = Singleton<ServiceLocator>.Instance.GetService<QuestService>()
        .GetQuestState<State>(id);
      VisitDirector visitDirector = Singleton<ServiceLocator>.Instance.GetService<VisitDirector>();
      return visitDirector.Customers
        .ObserveAdd()
        .Select(_ => {
          // With Value 3 and an at-least operator, the third added customer makes this emit true.
          state.Accumulator++;
          return Operator.Compare(state.Accumulator, Value);
        });
    }

    /// <summary>
    /// Per-quest counter that starts at zero.
    /// </summary>
    class State {
      public int Accumulator;

      public State() {
        Accumulator = 0;
      }
    }
  }
}
