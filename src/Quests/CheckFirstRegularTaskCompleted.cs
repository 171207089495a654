/*
 * Passes when the used amount of the first regular's task at TaskIndex reaches its target,
 * following each change to the used value.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/FirstRegularTaskCompleted")]
  internal class CheckFirstRegularTaskCompleted : QuestCheck {

    /// <summary>
    /// The default of 1 selects the second entry in Tasks, because indexing is zero-based.
    /// </summary>
    [SerializeField] int TaskIndex = 1;

    public override IObservable<bool> OnCheckChanged(string id) {
      var visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
      var regularsList = visitDirector.RegularCustomers;
      if (regularsList.Count > 0) {
        return ObserveTaskCompleted(regularsList[0]);
      }

      // If there are no regulars yet, each regular added later is watched and the results are
      // merged.
      return regularsList
        .ObserveAdd()
        .SelectMany(e => ObserveTaskCompleted(e.Value));
    }

    IObservable<bool> ObserveTaskCompleted(RegularCustomer regularCustomer) {
      return regularCustomer.Tasks[TaskIndex].Used
        .Select(used => used >= regularCustomer.Tasks[TaskIndex].Target);
    }

  }
}
