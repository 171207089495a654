/*
 * Composite check that passes only while the latest value of every child check is true, and is
 * recomputed whenever any child emits.
 */
using System.Linq;
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Operator/And")]
  internal class CheckAnd : CompositeCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      // StartWith(false) lets CombineLatest emit at once, instead of waiting for each child's
      // first value.
      var streams = Checks.Select(c => c.OnCheckChanged(id).StartWith(false));
      return streams.CombineLatest().Select(results => {
        for (int i = 0; i < results.Count; i++) {
          if (results[i] == false) { return false; }
        }
        return true;
      });
    }

  }
}
