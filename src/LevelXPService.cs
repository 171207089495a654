using Cloud;
using UniRx;

/// <summary>
/// The gym's level and XP, kept on the save. XP beyond what a level needs carries into the next
/// level (row Level - 1 of LevelXPSettings); while the gym must ascend before its next level, XP
/// stops at what the level needs and the rest is lost.
/// </summary>
public class LevelXPService : ILevelXPService, IInitializable
{
    private readonly Subject<Unit> _lostXPBecauseOfAscension = new Subject<Unit>();
    private LevelXPSettings _settings;
    private IAscensionService _ascensionService;

    public ReactiveProperty<int> Level { get; private set; }
    public ReactiveProperty<int> Experience { get; private set; }
    public int ExperienceNeeded => _settings.LevelXP[Level.Value - 1];

    public void Init()
    {
        var services = Singleton<ServiceLocator>.Instance;
        var saveGame = services.GetService<ICloudLoadSaveService>().GetPlayerData().SaveGame;
        Level = saveGame.Level;
        Experience = saveGame.Experience;
        _settings = services.GetService<ISettingsService>().Load<LevelXPSettings>();
        _ascensionService = services.GetService<IAscensionService>();
    }

    public IObservable<Unit> OnLostXPBecauseOfAscension()
    {
        return _lostXPBecauseOfAscension;
    }

    public void Add(long gainedXP)
    {
        Experience.Value += (int)gainedXP;
        while (Experience.Value >= ExperienceNeeded)
        {
            if (_ascensionService.IsStuckUntilAscension())
            {
                if (Experience.Value > ExperienceNeeded)
                {
                    Experience.Value = ExperienceNeeded;
                    _lostXPBecauseOfAscension.OnNext(Unit.Default);
                }
                return;
            }
            Experience.Value -= ExperienceNeeded;
            Level.Value++;
        }
    }
}
