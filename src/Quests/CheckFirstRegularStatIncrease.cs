/*
 * Passes once the chosen stat of the first regular customer has risen by at least Increase over
 * its value when observation began. It is rechecked on each stats change.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/FirstRegularStatIncrease")]
  internal class CheckFirstRegularStatIncrease : QuestCheck {

    [SerializeField] StatName StatName;
    [SerializeField] int Increase;

    public override IObservable<bool> OnCheckChanged(string id) {
      // The baseline is kept in quest state that is looked up by id.
      var state = Singleton<ServiceLocator>.Instance.GetService<QuestService>()
        .GetQuestState<State>(id);
      var visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
      var regularsList = visitDirector.RegularCustomers;
      if (regularsList.Count > 0) {
        return ObserveAffinityChanges(regularsList[0], state);
      }

      // All regulars added later share one state, so each one resets the baseline to its own stat.
      return regularsList
        .ObserveAdd()
        .SelectMany(e => ObserveAffinityChanges(e.Value, state));
    }

    IObservable<bool> ObserveAffinityChanges(RegularCustomer regularCustomer, State state) {
      // The baseline is recorded when observation starts, replacing the -1 default. With a start
      // of 4 and Increase 2, a stat of 5 gives false and 6 gives true.
      state.StartingValue = regularCustomer.Stats.GetStat(StatName);

      return regularCustomer.Stats.OnChanged
        .Select(_ => {
          var current = regularCustomer.Stats.GetStat(StatName);
          return (current - state.StartingValue >= Increase);
        });
    }

    class State {
      public int StartingValue;

      public State() {
        StartingValue = -1;
      }
    }
  }
}
