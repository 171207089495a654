/*
 * Compares the coin balance with the configured value using the configured operator. It emits the
 * result immediately and again on each CoinsChanged event.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/Coins")]
  internal class CheckCoins : CheckValue<long> {

    public override IObservable<bool> OnCheckChanged(string id) {
      var coins = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
      var checkFunc = new System.Func<bool>(() =>
        Operator.Compare(coins.Coins.Value, Value));

      // Event arguments are ignored, and each event re-reads the current balance.
      var coinStream = xObservable.FromEvent<CoinsVerb, long>(a => coins.CoinsChanged += a,
            a => coins.CoinsChanged -= a)
          .Select(t => checkFunc())
          .StartWith(checkFunc());

      return coinStream;
    }
  }
}
