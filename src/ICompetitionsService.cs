/*
 * Competition contract keyed mostly by regular customer name: joining by type and stat, playing
 * the minigame, buying extra attempts, and observable streams for participation, play availability
 * and attempt counts.
 */
using UniRx;
using System.Collections.Generic;

public interface ICompetitionsService : IService
{
	List<Competition> GetCompetitions();
	Competition GetCompetition( CompetitionType competitionType, StatName statName );	
	Competition GetCompetition(string regularName);
	IObservable<bool> OnIsInCompetitionChanged( string regularName );
	IObservable<Tuple<string, int>> OnRegularNewResult();
	void JoinCompetition( string regularName, CompetitionType type, StatName statName );
	void PlayMinigame( string regularName );
	IObservable<bool> OnCanPlayMinigameChanged( string regularName );
	IObservable<int> OnPlayAttemptsChanged( string regularName );
	IObservable<int> OnPurchasedAttemptsChanged( string regularName );
	void PurchasePlayAttempt( string regularName );
	/// <summary>
	/// Produces an integer result from a competition and game bonus, also adding a history log
	/// entry.
	/// </summary>
	int CalculateResultAndAddHistoryLog( Competition competition, int gameBonus );
}
