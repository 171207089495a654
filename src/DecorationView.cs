using UnityEngine;
using UnityEngine.Serialization;
using UniRx;

public class DecorationView : MonoBehaviour, ICollectableView
{
	[Header("References")]
	[SerializeField] Transform SpawnFylingTextPos = null;
	[SerializeField] GameObject CrownsToCollectObject = null;
	public GameObject WarningObject;

	ICrownsService _crownsService;
	IFlyingTextService _flyingTextService;
	IAnalyticsService _analyticsService;

	RenneTro.IRenneTroService _renneTro;
	DecorationsSettings _settings;
	float _gatheringTimer;
	float _showTimer;

	public ReactiveProperty<int> CrownsToCollect { get; private set; }
	public bool ShowCrowns { get; set; }
    public Decoration Decoration { get { return GetComponent<EntityView>().Entity as Decoration; } }

	/// <summary>
	/// Created here, before the gym hands back saved crowns right after instantiating the view.
	/// </summary>
	void Awake()
	{
		CrownsToCollect = new ReactiveProperty<int>(0);
		CrownsToCollect.Subscribe(OnCrownsToCollectChanged).AddTo(this);
	}

	void Start()
	{
		var services = Singleton<ServiceLocator>.Instance;
		_crownsService = services.GetService<ICrownsService>();
		_flyingTextService = services.GetService<IFlyingTextService>();
		_analyticsService = services.GetService<IAnalyticsService>();
		_renneTro = services.GetService<RenneTro.IRenneTroService>();
		_settings = services.GetService<ISettingsService>().Load<DecorationsSettings>();
	}

	/// <summary>
	/// Gathers the decoration's bonus in crowns at every gathering interval while the gym is clean
	/// enough (over half clean when cleanliness is in play), and shows the crowns to collect at
	/// every show interval.
	/// </summary>
	void Update()
	{
		_gatheringTimer += Time.deltaTime;
		if (_gatheringTimer >= _settings.SecondsBetweenCrownsGathering)
		{
			_gatheringTimer -= _settings.SecondsBetweenCrownsGathering;
			if (_renneTro == null || _renneTro.GymCleanliness.Value > 0.5f)
				CrownsToCollect.Value += Decoration.Bonus;
		}

		_showTimer += Time.deltaTime;
		if (_showTimer >= _settings.SecondsBetweenCrownsShows)
		{
			_showTimer -= _settings.SecondsBetweenCrownsShows;
			ShowCrowns = true;
			OnCrownsToCollectChanged(CrownsToCollect.Value);
		}
	}

	public void Collect()
	{
		var increment = CrownsToCollect.Value;

		// Nothing to collect: skips the flying text, analytics and the crown change.
		if (increment == 0) return;

		_flyingTextService.ShowFlyingText(new FlyingTextOptions {
			WorldPos = SpawnFylingTextPos.transform.position,
			Type = FlyingTextType.Crowns,
			Value = increment
		});

		_crownsService.Crowns.Value += increment;

		// Hiding crowns before zeroing means the change handler keeps the crowns object hidden.
		ShowCrowns = false;
		CrownsToCollect.Value = 0;

		_analyticsService.TrackCrownsSource("decor", "other", increment);
	}

	void OnCrownsToCollectChanged(int crowns)
	{
		// The crowns object needs both a positive amount and ShowCrowns set.
		CrownsToCollectObject.SetActive(crowns > 0 && ShowCrowns);
	}
}
