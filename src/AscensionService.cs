/*
 * Tracks the player's customer tier and answers ascension questions from it. Init takes the tier
 * from the cloud save data and reads the visit-director settings and the ascension level list. It
 * also keeps the level/XP service, so Init must run before any other member. The other methods
 * index the ascension list and the stamina array by the tier plus an offset. Ascend raises the
 * tier by one.
 */
using System.Collections.Generic;
using Cloud;
using UniRx;

public class AscensionService : IAscensionService, IService, IInitializable
{
    private ILevelXPService _levelXpService;
    private VisitDirectorSettings _visitDirectorSettings;
    private List<AscensionLevelData> _ascensionLevelData;

    public AscensionService()
    {
    }

    #region AscensionService members

    /// <summary>
    /// Set only in Init, from the save game's CustomerTier. Every lookup below uses its Value as an
    /// index.
    /// </summary>
    public ReactiveProperty<int> CustomerTier { get; private set; }

    public void Init()
    {
        ISettingsService settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
        ICloudLoadSaveService cloudLoadSaveService = ServiceLocator.Instance.GetService<ICloudLoadSaveService>();
        _levelXpService = ServiceLocator.Instance.GetService<ILevelXPService>();
        _visitDirectorSettings = settingsService.Load<VisitDirectorSettings>();
        _ascensionLevelData = settingsService.GetAscensionLevels();

        CustomerTier = cloudLoadSaveService.GetPlayerData().SaveGame.CustomerTier;
    }

    public int GetMaxRegulars()
    {
        AscensionLevelData ascensionData = GetAscensionData();

        // Falls back to 1 regular when the current tier has no ascension entry.
        return ascensionData != null ? ascensionData.MaxRegulars : 1;
    }

    public bool IsStuckUntilAscension()
    {
        AscensionLevelData currentAscensionData = GetAscensionData();
        // True when the tier's level cap is at most the player's level. With a cap of 10, a player
        // at level 10 gives 10 < 11, which is true.
        return currentAscensionData != null && (currentAscensionData.Level < _levelXpService.Level.Value + 1);
    }

    public AscensionLevelData GetAscensionData(int levelDifference = 0)
    {
        // The tier plus the offset must be a valid list index. With 4 entries, tier 3 and offset 1
        // gives 4 and returns null, as does any negative sum.
        if (CustomerTier.Value + levelDifference >= _ascensionLevelData.Count ||
            CustomerTier.Value + levelDifference < 0)
            return null;

        AscensionLevelData ascensionData = _ascensionLevelData[CustomerTier.Value + levelDifference];
        return ascensionData;
    }

    public Stamina GetCustomerStamina(int tiersForward = 0)
    {
        int nextCustomerTier = CustomerTier.Value + tiersForward;

        // Returns null when the requested tier is past the end of CustomerTiers.
        if (_visitDirectorSettings.CustomerTiers.Length <= nextCustomerTier)
            return null;
        
        Stamina tierStamina = _visitDirectorSettings.CustomerTiers[nextCustomerTier];
        return new Stamina(tierStamina);
    }

    public void Ascend()
    {
        CustomerTier.Value++;
    }

    public bool CanAscend(int currentCrowns)
    {
        AscensionLevelData currentAscensionData = GetAscensionData();

        if (currentAscensionData == null)
            return false;

        if (currentCrowns < currentAscensionData.CrownsCost)
            return false;

        return GetIsAllowedToAscend(currentAscensionData);
    }

	private bool GetIsAllowedToAscend(AscensionLevelData ascensionLevelData)
	{
		// && binds before ||. When the setting is off, ascending is always allowed. Otherwise the
		// player must be at the tier's exact level with XP equal to ExperienceNeeded.
		return !_visitDirectorSettings.AscendOnlyWhenMaxedOutLevel ||
		       ascensionLevelData.Level == _levelXpService.Level.Value &&
		       _levelXpService.ExperienceNeeded == _levelXpService.Experience.Value;
	}

	#endregion
}
