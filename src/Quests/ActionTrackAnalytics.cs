/*
 * Quest action asset that reports quest progress to the analytics service, sending its configured
 * status and progression label along with the quest's name.
 */
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Action/TrackAnalytics")]
  public class ActionTrackAnalytics : QuestAction {

    public enum Progress {
      Undefined,
      Started,
      Completed,
    }

    [SerializeField] Progress ProgressionStatus;
    [SerializeField] string Progression;

    public override void Execute(Quest quest) {
      Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>()
        .TrackQuestProgress(ProgressionStatus, quest.Name, Progression);
    }

  }

}
