/*
 * Passes when the first regular customer holds a command whose name equals CommandName. The check
 * is re-evaluated each time that customer's command count changes.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/FirstRegularAssignedCommand")]
  internal class CheckFirstRegularAssignedCommand : QuestCheck {

    [SerializeField] string CommandName;

    public override IObservable<bool> OnCheckChanged(string id) {
      var visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
      var regularsList = visitDirector.RegularCustomers;
      if (regularsList.Count > 0) {
        return ObserveCommandCountChanges(regularsList[0]);
      }

      // With no regulars yet, every regular added later is watched, and their results are merged
      // into one stream.
      return regularsList
        .ObserveAdd()
        .SelectMany(e => ObserveCommandCountChanges(e.Value));
    }

    IObservable<bool> ObserveCommandCountChanges(RegularCustomer regularCustomer) {
      return regularCustomer.Commands
        .ObserveCountChanged()
        .Select(_ => {
          // Null entries are skipped, and the scan returns at the first matching name.
          foreach (CustomerCommand command in regularCustomer.Commands) {
            if (command == null) {
              continue;
            }
            if (command.Name == CommandName) {
              return true;
            }
          }
          return false;
        });
    }
  }
}
