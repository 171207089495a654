/*
 * Emits once whether the dirt-day feature is enabled in the features request data held by the
 * cloud load/save service. Later changes are not observed.
 */
using Cloud;
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/DirtDayFeatureEnabled")]
  public class CheckDirtDayFeatureEnabled : QuestCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      var cloudLoadSaveService = Singleton<ServiceLocator>.Instance.GetService<CloudLoadSaveService>();
      var featuresData = cloudLoadSaveService.GetRequest<GetFeaturesRequest>();
      return Observable.Return(featuresData.IsDirtDayEnabled);
    }
  }
}
