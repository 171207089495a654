/*
 * Init pulls the visit, competition, window, level XP and settings services from the service
 * locator, plus the autoplay state stored in the cloud save. It must run before any other member
 * that uses these fields. The class also exposes a stream that tells the tournament button to
 * shake.
 */
using System;
using TournamentWindow;
using UniRx;
using UnityEngine;

public partial class TournamentAutoplay : ITournamentAutoplay, IService, IInitializable, ILateInitializable
{
	public class State
	{
		public StatName LastAutoPlayCompetitionStat;

		/// <summary>
		/// This is the end of the competition window that was already auto-played. It is compared
		/// against local time.
		/// </summary>
		public DateTime CompetitionEndTimeThatWasAutoPlayed;

		public State()
		{
			// A new state starts from Strength as its last autoplay stat.
			LastAutoPlayCompetitionStat = StatName.Strength;
		}
	}

	private State _state;

	private readonly Subject<Unit> _onTournamentButtonShakeSubject = new Subject<Unit>();

	private IVisitDirectorService _visitDirector;

	private ICompetitionsService _competitionService;

	private IWindowService _windowService;

	private ILevelXPService _levelXpService;

	private CompetitionsSettings _settings;

	public void Init()
	{
		_visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
		_competitionService = Singleton<ServiceLocator>.Instance.GetService<ICompetitionsService>();
		_windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
		_levelXpService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
		_settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CompetitionsSettings>();
		// State is a class, so changes made through _state go straight into the loaded save-game
		// object.
		_state = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData().SaveGame.MunicipalTournamentAutoplayState;
	}

	public IObservable<Unit> OnTournamentButtonShake()
	{
		return _onTournamentButtonShakeSubject;
	}

	private bool HasAlreadyAutoPlayedThisTimeWindow()
	{
		// Before any autoplay is recorded, the default DateTime.MinValue makes this false.
		return DateTime.Now < _state.CompetitionEndTimeThatWasAutoPlayed;
	}

	private static int GetStrength(RegularCustomer r)
	{
		return r.Stats.Strength;
	}

	private static int GetBeauty(RegularCustomer r)
	{
		return r.Stats.Beauty;
	}

	private static int GetSpeed(RegularCustomer r)
	{
		return r.Stats.Speed;
	}
}
