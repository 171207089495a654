/*
 * Returns rush hour to its starting state: no charges, no rush time left, and a full
 * charge-generation countdown taken from the rush hour settings.
 */
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/ResetRushHourData")]
	internal class ActionResetRushHourData : QuestAction
	{
		public override void Execute(Quest quest)
		{
			var rushHour = Singleton<ServiceLocator>.Instance.GetService<RushHour.IRushHourService>();
			var settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<RushHour.RushHourSettings>();

			rushHour.Charges.Value = 0;
			rushHour.RushTimeLeft.Value = 0;
			rushHour.TimeUntilChargeGeneration.Value = settings.ChargeGenerationTime;
		}
	}
}
