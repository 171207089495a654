using System.Linq;
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Operator/Or")]
  internal class CheckOr : CompositeCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      // With every stream seeded as false, the result is false until some child check emits true.
      var streams = Checks.Select(c => c.OnCheckChanged(id).StartWith(false));
      //this creates a sequence of bools for the given check stream.
      //The bool stream is Or'ed, so if one turns true, the stream emits true
      return streams.CombineLatest().Select(results => {
        for (int i = 0; i < results.Count; i++) {
          if (results[i] == true) { return true; }
        }
        return false;
      });
    }
  }
}
