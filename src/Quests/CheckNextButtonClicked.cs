/*
 * Passes when the focus service marks the target's next button as clicked, or when the player's
 * level reaches ForcePassCheckAtLevel.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/FocusNextButtonClicked")]
  public class CheckNextButtonClicked : QuestCheck {

    public string TargetGUID;
    public int ForcePassCheckAtLevel;

    public override IObservable<bool> OnCheckChanged(string id) {
      var isNextClicked = new ReactiveProperty<bool>(false);
      var focusService = Singleton<ServiceLocator>.Instance.GetService<Tutorial.IFocusService>();
      // The property is registered under TargetGUID. Nothing here sets it, so only the focus
      // service can make the click side true.
      focusService.RegisterQuestCheck(TargetGUID, isNextClicked);

      var levelXpService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();

      // With ForcePassCheckAtLevel 5, any level of 5 or above passes even without a click.
      var forcePassCheckAtLevelObservable =
        levelXpService.Level.Select(l => l >= ForcePassCheckAtLevel);

      // CombineLatest keeps the check passed while either source is true.
      return Observable.CombineLatest(isNextClicked, forcePassCheckAtLevelObservable, (clicked, forced) => clicked || forced);
    }
  }
}
