/*
 * Compares the gym's count of decorations, equipment or furniture with the configured value. It is
 * rechecked whenever the count of the gym's entity collection changes.
 */
using System.Linq;
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenuAttribute(menuName = "Quests/Check/PhysicalEntities")]
  public class CheckPhysicalEntities : CheckValue<int> {

    public enum Type { Decorations, Equipment, Furniture }

    public Type PhysicalEntity;

    public override IObservable<bool> OnCheckChanged(string id) {
      System.Func<bool> checkFunc = null;

      var gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();

      // The chosen category fixes which collection gets counted. The count is taken fresh on every
      // evaluation.
      switch (PhysicalEntity) {
        case Type.Decorations:
          checkFunc = new System.Func<bool>(() =>
              Operator.Compare(gymService.AllDecorations.Count(), Value));
          break;
        case Type.Equipment:
          checkFunc = new System.Func<bool>(() =>
              Operator.Compare(gymService.AllEquipmentViews.Count(), Value));
          break;
        case Type.Furniture:
          checkFunc = new System.Func<bool>(() =>
              Operator.Compare(gymService.AllFurnitureViews.Count(), Value));
          break;
        default:
          break;
      }

      // All categories share one trigger, so any change in the total entity count re-counts the
      // chosen category and emits a comparison result.
      return gymService.AllEntities.ObserveCountChanged().Select(_ => checkFunc()).StartWith(checkFunc());
    }

  }
}
