/*
 * Adds ChargeGain rush charges, capped at MaxCharges from the settings.
 */
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/RushChargeGain")]
	internal class ActionRushChargeGain : QuestAction
	{
		[SerializeField] private int ChargeGain;

		public override void Execute(Quest quest)
		{
			var rushHour = Singleton<ServiceLocator>.Instance.GetService<RushHour.IRushHourService>();
			var settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>()
				.Load<RushHour.RushHourSettings>();

			int charges = rushHour.Charges.Value + ChargeGain;

			// For example, 2 charges plus a gain of 3 with a maximum of 4 stores 4.
			if (charges > settings.MaxCharges)
			{
				charges = settings.MaxCharges;
			}

			rushHour.Charges.Value = charges;
		}
	}
}
