/*
 * Adds Amount coins through the coins service as CoinsVerb.Reward, passing true as the third
 * argument. It shows no dialog itself.
 */
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/SilentCoinsReward")]
    public class ActionSilentCoinsReward : QuestAction
    {
        [SerializeField] private int Amount;

        public override void Execute(Quest quest)
        {
            Singleton<ServiceLocator>.Instance.GetService<ICoinsService>().Add(CoinsVerb.Reward, Amount, true);
        }

    }
}
