/*
 * Picks one tournament-window condition from the serialized Item. The two selection items pass
 * through the controller's streams. JoinPlayClicked follows whether the first regular customer can
 * play the minigame.
 */
using System;
using UnityEngine;
using UniRx;
using TournamentWindow;

namespace Quests
{
	[CreateAssetMenuAttribute(menuName = "Quests/Check/TournamentItem")]
	internal class CheckTournamentItem : QuestCheck
	{
		private enum TournamentItem { RegularSelected, CompetitionSelected, JoinPlayClicked};

		[SerializeField] TournamentItem Item;

		public override IObservable<bool> OnCheckChanged(string id)
		{
			ITournamentWindowController tournamentController = ServiceLocator.Instance.GetService<ITournamentWindowController>();

			if(Item == TournamentItem.RegularSelected)
			{
				return tournamentController.IsRegularSelected;
			}
			else if(Item == TournamentItem.CompetitionSelected)
			{
				return tournamentController.IsCompetitionSelected;
			}
			else
			{
				var competitionsService = ServiceLocator.Instance.GetService<ICompetitionsService>();
				var regulars = ServiceLocator.Instance.GetService<IVisitDirectorService>().RegularCustomers;

				// With regulars present, only the customer at index 0 is watched, and later
				// additions are ignored.
				if (regulars.Count > 0)
				{
					return ObserveCanPlayMinigame (competitionsService, regulars [0]);
				}

				// With no regulars yet, every added customer gets its own subscription, and
				// SelectMany merges their results. Once several customers exist, any one of them
				// can emit.
				return regulars.ObserveAdd ()
					.SelectMany (e => ObserveCanPlayMinigame (competitionsService, e.Value));
			}
		}

		IObservable<bool> ObserveCanPlayMinigame( ICompetitionsService competitionsService, RegularCustomer regularCustomer)
		{
			return competitionsService.OnCanPlayMinigameChanged(regularCustomer.Name);
		}
	}
}
