/*
 * Passes while the first regular customer has at least one command, and is evaluated each time the
 * command count changes.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/FirstRegularHasACommand")]
  internal class CheckFirstRegularHasACommand : QuestCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      var visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
      var regularsList = visitDirector.RegularCustomers;
      if (regularsList.Count > 0) {
        return ObserveCommandCountChanges(regularsList[0]);
      }

      // If no regular exists yet, each regular added later is watched and the streams are merged.
      return regularsList
        .ObserveAdd()
        .SelectMany(e => ObserveCommandCountChanges(e.Value));
    }

    IObservable<bool> ObserveCommandCountChanges(RegularCustomer regularCustomer) {
      // Nothing is emitted until the count first changes.
      return regularCustomer.Commands
        .ObserveCountChanged()
        .Select(count => count > 0);
    }

  }
}
