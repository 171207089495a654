/*
 * Passes while the first regular customer's stamina is zero, following the customer's reactive
 * stamina value.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/FirstRegularHasNoStamina")]
  internal class CheckFirstRegularHasNoStamina : QuestCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      var visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
      var regularsList = visitDirector.RegularCustomers;
      if (regularsList.Count > 0) {
        return ObserveStaminaChange(regularsList[0]);
      }

      // When the list is empty, every regular added later is observed and the results are merged,
      // so any of them reaching zero emits true.
      return regularsList
        .ObserveAdd()
        .SelectMany(e => ObserveStaminaChange(e.Value));
    }

    IObservable<bool> ObserveStaminaChange(RegularCustomer regularCustomer) {
      return regularCustomer.Stamina.ReactiveValue.Select(stamina => stamina == 0);
    }

  }
}
