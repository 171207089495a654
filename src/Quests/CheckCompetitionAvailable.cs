/*
 * Passes when the tournament window controller reports an available competition, and is rechecked
 * whenever the number of gym entities changes.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenu(menuName = "Quests/Check/CompetitionAvailable")]
  internal class CheckCompetitionAvailable : QuestCheck {

    public override IObservable<bool> OnCheckChanged(string id) {
      IGymService gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
      TournamentWindow.TournamentWindowController tournamentWindow =
        Singleton<ServiceLocator>.Instance.GetService<TournamentWindow.TournamentWindowController>();

      // Only count changes in the entity collection trigger a recheck. The starting value gives
      // the check a result before any change.
      return gymService.AllEntities
        .ObserveCountChanged()
        .Select(_ => tournamentWindow.AvailableCompetitionExists())
        .StartWith(tournamentWindow.AvailableCompetitionExists());
    }
  }
}
