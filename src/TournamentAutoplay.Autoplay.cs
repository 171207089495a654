using System;
using System.Linq;
using UniRx;

/// <summary>
/// Once the player is past AutoEnterAfterLevel, enters the best free regular into the competition
/// of AutoEnterCompetitionType when it is within AutoEnterBeforeCompetitionEndInMinutes of its end,
/// once per competition round, taking the stats in turn, and shakes the tournament button.
/// </summary>
public partial class TournamentAutoplay : IDestroyable
{
	private IDisposable _autoplayCheck;

	public void LateInit()
	{
		_autoplayCheck = Observable.EveryUpdate().Subscribe(_ => TryAutoPlay());
	}

	public void Destroy()
	{
		if (_autoplayCheck != null)
			_autoplayCheck.Dispose();
	}

	private void TryAutoPlay()
	{
		if (_levelXpService.Level.Value <= _settings.AutoEnterAfterLevel || HasAlreadyAutoPlayedThisTimeWindow())
			return;

		// The player's own play is left alone.
		if (_windowService.GetWindowStatus(WindowType.Tournament).Value || _windowService.GetWindowStatus(WindowType.Minigame).Value)
			return;

		var stat = _state.LastAutoPlayCompetitionStat;
		var competition = _competitionService.GetCompetition(_settings.AutoEnterCompetitionType, stat);
		if (competition == null || competition.RegularCustomerName != null
			|| competition.CompetitionEnd.Value <= 0 || competition.CompetitionEnd.Value > _settings.AutoEnterBeforeCompetitionEndInMinutes * 60)
			return;

		Func<RegularCustomer, int> getStat = stat == StatName.Strength ? GetStrength : stat == StatName.Speed ? (Func<RegularCustomer, int>) GetSpeed : GetBeauty;
		var regular = _visitDirector.RegularCustomers
			.Where(r => _competitionService.GetCompetition(r.Name) == null)
			.OrderByDescending(getStat)
			.FirstOrDefault();
		if (regular == null)
			return;

		_competitionService.JoinCompetition(regular.Name, competition.Type, stat);
		// Without the minigame only the regular's stat counts; the attempt is left to the player.
		_competitionService.CalculateResultAndAddHistoryLog(competition, 0);

		_state.CompetitionEndTimeThatWasAutoPlayed = DateTime.Now.AddSeconds(competition.CompetitionEnd.Value);
		_state.LastAutoPlayCompetitionStat = (StatName) (((int) stat + 1) % Enum.GetValues(typeof(StatName)).Length);
		_onTournamentButtonShakeSubject.OnNext(Unit.Default);
	}
}
