/*
 * Compares the player's level with the configured value through the configured operator. It emits
 * immediately and after each level change.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenuAttribute(menuName = "Quests/Check/Level")]
  internal class CheckLevel : CheckValue<int> {

    public override IObservable<bool> OnCheckChanged(string id) {
      var levelXP = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
      var checkFunc = new System.Func<bool>(() =>
        Operator.Compare(levelXP.Level.Value, Value));

      return levelXP.Level.Select(t => checkFunc()).StartWith(checkFunc());
    }
  }
}
