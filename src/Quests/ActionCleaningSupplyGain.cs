/*
 * Quest action that adds AmountGained, 3 by default, to the shared cleaning supplies count, with
 * no upper limit applied here.
 */
using RenneTro;
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/CleaningSupplyGain")]
	internal class ActionCleaningSupplyGain : QuestAction
	{
		[SerializeField] private int AmountGained = 3;

		public override void Execute(Quest quest)
		{
			var renneTroService = Singleton<ServiceLocator>.Instance.GetService<IRenneTroService>();
			renneTroService.CleaningSupplies.Value += AmountGained;

		}
	}
}
