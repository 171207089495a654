/*
 * Constant check that emits its serialized Boolean once and never changes.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/Boolean")]
  internal class CheckBool : QuestCheck {

    [SerializeField] bool Boolean;

    public override IObservable<bool> OnCheckChanged(string id) {
      return Observable.Return(Boolean);
    }

  }
}
