using System.Collections.Generic;
using System.Linq;
using CompetitionResultsWindow;
using Minigames;
using UniRx;

/// <summary>
/// Keeps the competitions the server runs for the player's level: one per type and stat, each with
/// the regular taking part, the attempts and the best result. Every change is sent to the server by
/// re-joining. When a competition ends its ranking is shown and the own placing pays gems.
/// </summary>
public class CompetitionsService : ICompetitionsService, IInitializable, ILateInitializable, ITickableUnscaled, IDestroyable
{
    private readonly List<Competition> _competitions = new List<Competition>();
    private readonly CompositeDisposable _disposables = new CompositeDisposable();
    private readonly Subject<Tuple<string, int>> _onRegularNewResult = new Subject<Tuple<string, int>>();
    private readonly Dictionary<string, ReactiveProperty<bool>> _isInCompetition = new Dictionary<string, ReactiveProperty<bool>>();
    private readonly Dictionary<string, ReactiveProperty<bool>> _canPlayMinigame = new Dictionary<string, ReactiveProperty<bool>>();
    private readonly Dictionary<string, ReactiveProperty<int>> _playAttempts = new Dictionary<string, ReactiveProperty<int>>();
    private readonly Dictionary<string, ReactiveProperty<int>> _purchasedAttempts = new Dictionary<string, ReactiveProperty<int>>();

    private GetCompetitionsRequest _getCompetitionsRequest;
    private ILevelXPService _levelXP;
    private IGemsService _gems;
    private IAnalyticsService _analytics;
    private IVisitDirectorService _visitDirector;
    private List<CompetitionRewardData> _competitionRewards;

    public void Init()
    {
        var locator = Singleton<ServiceLocator>.Instance;
        _getCompetitionsRequest = locator.GetService<Cloud.ICloudLoadSaveService>().GetRequest<GetCompetitionsRequest>();
        _levelXP = locator.GetService<ILevelXPService>();
        _gems = locator.GetService<IGemsService>();
        _analytics = locator.GetService<IAnalyticsService>();
        _visitDirector = locator.GetService<IVisitDirectorService>();
        _competitionRewards = locator.GetService<ISettingsService>().GetCompetitionRewards();
    }

    public void LateInit()
    {
        // Competitions depend on the level bracket, so they are fetched again on each level.
        _levelXP.Level.Subscribe(_ => RequestCompetitions()).AddTo(_disposables);

        SceneHelper.LoadMinigamesScene();
    }

    public void Destroy()
    {
        _disposables.Dispose();
    }

    public void TickUnscaled(float deltaTime)
    {
        foreach (var competition in _competitions.ToArray())
        {
            if (competition.CompetitionEnd.Value <= 0)
            {
                continue;
            }

            competition.CompetitionEnd.Value -= deltaTime;
            if (competition.CompetitionEnd.Value <= 0)
            {
                OnCompetitionEnded(competition);
            }
        }
    }

    public List<Competition> GetCompetitions()
    {
        return _competitions;
    }

    public Competition GetCompetition(CompetitionType competitionType, StatName statName)
    {
        return _competitions.FirstOrDefault(c => c.Type == competitionType && c.CompetitionStat == statName);
    }

    public Competition GetCompetition(string regularName)
    {
        return _competitions.FirstOrDefault(c => c.RegularCustomerName == regularName);
    }

    public IObservable<bool> OnIsInCompetitionChanged(string regularName)
    {
        return GetStream(_isInCompetition, regularName);
    }

    public IObservable<Tuple<string, int>> OnRegularNewResult()
    {
        return _onRegularNewResult;
    }

    public void JoinCompetition(string regularName, CompetitionType type, StatName statName)
    {
        var competition = GetCompetition(type, statName);
        competition.RegularCustomerName = regularName;
        SendCompetition(competition);
    }

    public void PlayMinigame(string regularName)
    {
        var competition = GetCompetition(regularName);
        competition.PlayAttempts--;
        SendCompetition(competition);

        _analytics.TrackCompetitionPlayBegin(competition.CompetitionStat);
        Singleton<ServiceLocator>.Instance.GetService<IMinigamesService>().StartMinigame(regularName, competition);
    }

    public IObservable<bool> OnCanPlayMinigameChanged(string regularName)
    {
        return GetStream(_canPlayMinigame, regularName);
    }

    public IObservable<int> OnPlayAttemptsChanged(string regularName)
    {
        return GetStream(_playAttempts, regularName);
    }

    public IObservable<int> OnPurchasedAttemptsChanged(string regularName)
    {
        return GetStream(_purchasedAttempts, regularName);
    }

    public void PurchasePlayAttempt(string regularName)
    {
        var competition = GetCompetition(regularName);
        competition.PurchasedAttempts++;
        competition.PlayAttempts++;
        SendCompetition(competition);
    }

    /// <summary>
    /// The result is the regular's stat plus the minigame's score; the competition keeps the best.
    /// </summary>
    public int CalculateResultAndAddHistoryLog(Competition competition, int gameBonus)
    {
        var regular = _visitDirector.RegularCustomers.FirstOrDefault(r => r.Name == competition.RegularCustomerName);
        int result = gameBonus + (regular == null ? 0 : GetStat(regular.Stats, competition.CompetitionStat));

        competition.Result = System.Math.Max(competition.Result, result);
        SendCompetition(competition);

        _analytics.TrackCompetitionPlayEnd(competition.CompetitionStat, result);
        _onRegularNewResult.OnNext(new Tuple<string, int>(competition.RegularCustomerName, result));
        return result;
    }

    private static int GetStat(RegularStats stats, StatName statName)
    {
        switch (statName)
        {
            case StatName.Strength:
                return stats.Strength;
            case StatName.Speed:
                return stats.Speed;
            default:
                return stats.Beauty;
        }
    }

    private void RequestCompetitions()
    {
        _getCompetitionsRequest.Execute(_levelXP.Level.Value).Take(1).Subscribe(_ =>
        {
            if (_getCompetitionsRequest.Error != null)
            {
                return;
            }

            // One competition object per type and stat, kept across rounds so that its
            // CompetitionEnd stream stays the same.
            foreach (var data in _getCompetitionsRequest.Data)
            {
                var competition = _competitions.FirstOrDefault(c => c.Type == data.Type && c.CompetitionStat.ToString() == data.GymEquipmentName);
                if (competition == null)
                {
                    _competitions.Add(new Competition(data));
                }
                else
                {
                    competition.Update(data);
                }
            }
            UpdateRegularStreams();
        });
    }

    private void OnCompetitionEnded(Competition competition)
    {
        if (competition.RegularCustomerName != null)
        {
            var resultsRequest = new GetCompetitionResultsRequest();
            resultsRequest.Execute(competition).Take(1).Subscribe(_ =>
            {
                if (resultsRequest.CompetitionPlacement == null)
                {
                    return;
                }

                var placements = resultsRequest.CompetitionPlacement;
                Singleton<ServiceLocator>.Instance.GetService<ICompetitionResultsWindowController>().ShowResults(resultsRequest.CompetitionType, placements);

                // Row i of the rewards table pays place i.
                int place = placements.FindIndex(p => p.OwnResult);
                if (place >= 0 && place < _competitionRewards.Count)
                {
                    var reward = _competitionRewards[place];
                    _gems.Add(resultsRequest.CompetitionType == CompetitionType.Municipal ? reward.MunicipalGemReward : reward.InternationalGemReward);
                }
            });
        }

        RequestCompetitions();
    }

    private void SendCompetition(Competition competition)
    {
        new JoinCompetitionRequest().Execute(competition);
        UpdateRegularStreams();
    }

    private void UpdateRegularStreams()
    {
        foreach (var name in _isInCompetition.Keys.ToArray())
        {
            UpdateRegularStreams(name);
        }
    }

    private void UpdateRegularStreams(string regularName)
    {
        if (!_isInCompetition.ContainsKey(regularName))
        {
            _isInCompetition.Add(regularName, new ReactiveProperty<bool>());
            _canPlayMinigame.Add(regularName, new ReactiveProperty<bool>());
            _playAttempts.Add(regularName, new ReactiveProperty<int>());
            _purchasedAttempts.Add(regularName, new ReactiveProperty<int>());
        }

        var competition = GetCompetition(regularName);
        _isInCompetition[regularName].Value = competition != null;
        _canPlayMinigame[regularName].Value = competition != null && competition.PlayAttempts > 0;
        _playAttempts[regularName].Value = competition == null ? 0 : competition.PlayAttempts;
        _purchasedAttempts[regularName].Value = competition == null ? 0 : competition.PurchasedAttempts;
    }

    private ReactiveProperty<T> GetStream<T>(Dictionary<string, ReactiveProperty<T>> streams, string regularName)
    {
        if (!streams.ContainsKey(regularName))
        {
            UpdateRegularStreams(regularName);
        }
        return streams[regularName];
    }
}
