/*
 * Compares the ascension service's customer tier with the configured value using the configured
 * operator. It emits immediately and again on each tier change.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenuAttribute(menuName = "Quests/Check/CustomerTier")]
  internal class CheckCustomerTier : CheckValue<int> {

    public override IObservable<bool> OnCheckChanged(string id) {
      var ascensionService = Singleton<ServiceLocator>.Instance.GetService<IAscensionService>();
      var checkFunc = new System.Func<bool>(() =>
        Operator.Compare(ascensionService.CustomerTier.Value, Value));

      return ascensionService.CustomerTier.Select(t => checkFunc()).StartWith(checkFunc());
    }
  }
}
