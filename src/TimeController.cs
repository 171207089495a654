/*
 * Controls game speed and pausing through `Time.timeScale`, and registers itself as a service in
 * `Awake`. Pause requests are counted, and speed is an index into `TIME_SCALES`. `Tick` adds
 * scaled time to the saved `TimeSinceGameStart` and refreshes the two labels. `TickUnscaled`
 * advances the saved server time by real time. Both ticks read player data that `Start` loads, so
 * they depend on `Start` having run.
 */
using Cloud;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TimeController : MonoBehaviour, ITimeController, ITickable, ITickableUnscaled
{
	/// <summary>
	/// The index starts at 2 (speed 1.0). Index 0 is speed 0, so the lowest speed stops time even
	/// though `IsPaused` stays false.
	/// </summary>
	private readonly float[] TIME_SCALES = new	float[] { 0.00f, 0.25f, 1.00f, 2.00f, 5.00f, 10.00f };

	[SerializeField]
	private GameObject Base;
	[SerializeField]
	private Button PlayButton;
	[SerializeField]
	private Button PauseButton;
	[SerializeField]
	private Button IncreaseSpeedButton;
	[SerializeField]
	private Button DecreaseSpeedButton;
	[SerializeField]
	private Text TotalTimeText;
	[SerializeField]
	private Text TimeScaleText;

	private PlayerCloudData _playerCloudData;
	private bool _pausedByThis;
	/// <summary>
	/// Several callers can pause at once. Time only resumes when the count drops to zero: two
	/// `Pause(true)` calls followed by one `Pause(false)` leave it at 1, so the game is still
	/// paused.
	/// </summary>
	private int _pauseCounter;
	private int _timeScaleIndex;

	private void Awake()
	{
		Singleton<ServiceLocator>.Instance.RegisterService(this);

		_pauseCounter = 0;
		_timeScaleIndex = 2;
		_pausedByThis = false;

		PlayButton.onClick.AddListener(() => OnPauseButtonClicked(false));
		PauseButton.onClick.AddListener(() => OnPauseButtonClicked(true));
		IncreaseSpeedButton.onClick.AddListener(IncreaseGameSpeed);
		DecreaseSpeedButton.onClick.AddListener(DecreaseGameSpeed);
	}

	private void Start()
	{
		ICloudLoadSaveService cloudSaveService = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();
		_playerCloudData = cloudSaveService.GetPlayerData();

		ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
		BuildSettings buildSettings = settingsService.Load<BuildSettings>();

		Base.SetActive(buildSettings.EnabledTimeController);

	}


	public void Tick(float deltaTime)
	{
		_playerCloudData.SaveGame.TimeSinceGameStart.Value += deltaTime;
		TimeScaleText.text = UnityEngine.Time.timeScale.ToString();
		TotalTimeText.text =   _playerCloudData.SaveGame.TimeSinceGameStart.ToString();
	}

	public void TickUnscaled(float deltaTime)
	{
		// Uses unscaled time, so the saved server time follows real time regardless of pausing or
		// speed.
		ServerTime = ServerTime.AddSeconds(deltaTime);
	}

	public float TimeScale => TIME_SCALES[_timeScaleIndex];
	public ReactiveProperty<float> TimeSinceGameStart => _playerCloudData.SaveGame.TimeSinceGameStart;
	public bool IsPaused { get; private set; }

    public void Pause(bool stopTime)
    {
		if (stopTime)
		{
			_pauseCounter++;
		}
		else
		{
			_pauseCounter--;
		}

		IsPaused = _pauseCounter > 0;

		// Unpausing restores the chosen speed from `TIME_SCALES`, not 1.
		Time.timeScale = IsPaused ? 0 : TimeScale;
	}

	public void OnPauseButtonClicked(bool shouldPause)
	{
		_pausedByThis = shouldPause;
		Pause(_pausedByThis);

		// While paused only the play button is visible, and while running only the pause button.
		PlayButton.gameObject.SetActive(_pausedByThis);
		PauseButton.gameObject.SetActive(!_pausedByThis);
	}

	public void IncreaseGameSpeed()
	{
		ChangeTimeScale(1);
	}

	public void DecreaseGameSpeed()
	{
		ChangeTimeScale(-1);
	}

    private System.DateTime ServerTime
    {
		get => _playerCloudData.SaveGame.ServerTime;
        set => _playerCloudData.SaveGame.ServerTime = value;
    }

    private void ChangeTimeScale(int change)
	{
		int newIndex = _timeScaleIndex + change;
		// The index is clamped to the table. At index 5 (10x), increasing gives 6, which clamps
		// back to 5; at index 0, decreasing stays at 0.
		newIndex = Mathf.Clamp(newIndex, 0, TIME_SCALES.Length - 1);

		_timeScaleIndex = newIndex;

		// While paused, the new speed is stored but `timeScale` stays 0 until every pause is
		// released.
		Time.timeScale = IsPaused ? 0 : TimeScale;
	}
}
