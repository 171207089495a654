/*
 * Shows a want-to-compete bubble naming the regular's strongest stat, once the state's tournament
 * counter has run out. The bubble repeats at the idle-bubble interval. Each new competition result
 * for this regular resets the counter to the complaint delay. Both timers use unscaled time.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(RegularCustomer))]
public class RegularCustomerCompetitionSuggester : MonoBehaviour
{
    private RegularCustomer.RegularCustomerState _state;
    private RegularCustomer _myRegular;

    private float _countdownToComplainBubble;
    private CustomerSettings _settings;

    private void Awake()
    {
        _myRegular = GetComponent<RegularCustomer>();
    }

    private void Start()
    {
        _state = _myRegular.State;
        _settings = ServiceLocator.Instance.GetService<ISettingsService>().Load<CustomerSettings>();
        ServiceLocator.Instance.GetService<ICompetitionsService>().OnRegularNewResult().Subscribe(OnCompetitionLost).AddTo(this);
    }

    private void Update()
    {
        // While the tournament counter runs, the bubble countdown is frozen.
        if (_state.CounterSinceLastTournamentAttempt > 0)
        {
            _state.CounterSinceLastTournamentAttempt -= Time.unscaledDeltaTime;
            return;
        }

        _countdownToComplainBubble -= Time.unscaledDeltaTime;
        if (_countdownToComplainBubble > 0)
        {
            return;
        }

        // _countdownToComplainBubble starts at 0, so the first bubble shows on the first frame
        // after the counter runs out.
        _countdownToComplainBubble = _settings.RegularShowBubbleAfterSecondsIdle;
        _myRegular.ComicsBubble.ShowWantToCompete(GetBestStatIcon());
    }

    /// <summary>
    /// Strength wins any tie, and Beauty beats Speed on a tie. For example, 5, 5, 3 gives Strength.
    /// </summary>
    private IconType GetBestStatIcon()
    {
        var stats = _myRegular.Stats;
        if (stats.Strength >= stats.Beauty && stats.Strength >= stats.Speed)
        {
            return IconType.Strength;
        }

        if (stats.Beauty >= stats.Speed)
        {
            return IconType.Beauty;
        }
        return IconType.Speed;
    }

    /// <summary>
    /// Receives results for every regular and keeps only this one's by name. The number is not
    /// read.
    /// </summary>
    void OnCompetitionLost(Tuple<string, int> kvp)
    {
        var regularName = kvp.Item1;
        if (regularName != _myRegular.Name)
        {
            return;
        }

        _state.CounterSinceLastTournamentAttempt = _settings.RegularCompetitionComplainAfterTime;
    }
}
