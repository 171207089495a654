/*
 * Reads the rush-hour feature flag from the cloud features request once and emits that single
 * value. It does not follow later changes.
 */
using System;
using Cloud;
using UnityEngine;
using UniRx;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/RushHourFeatureEnabled")]
	public class CheckRushHourFeatureEnabled : QuestCheck
	{
		public override IObservable<bool> OnCheckChanged(string id)
		{
			var cloudLoadSave = ServiceLocator.Instance.GetService<CloudLoadSaveService>();
			var getFeaturesRequest = cloudLoadSave.GetRequest<GetFeaturesRequest>();
			return Observable.Return(getFeaturesRequest.IsRushHourEnabled);
		}
	}
}
