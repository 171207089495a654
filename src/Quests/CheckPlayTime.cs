/*
 * Compares the time since game start with the configured value using the configured operator. It
 * emits immediately and on each time update.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/PlayTime")]
  public class CheckPlayTime : CheckValue<int> {

    public override IObservable<bool> OnCheckChanged(string id) {
      var gameTime = Singleton<ServiceLocator>.Instance.GetService<ITimeController>();
      var checkFunc = new System.Func<bool>(() =>
        Operator.Compare(gameTime.TimeSinceGameStart.Value, Value));

      return gameTime.TimeSinceGameStart.Select(_ => checkFunc())
        .StartWith(checkFunc());
    }
  }
}
