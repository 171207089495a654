/*
 * Migrates a loaded cloud save according to the version it was saved with. Upgrade parses that
 * version and runs the v1.1 migration through Observable.Start when the save is older than 1.1. It
 * then returns to the main thread to serialise and save the changed data; otherwise it emits a
 * single Unit without saving. The constructor reads the prestige-to-tier map, the ascension levels
 * and the cloud service once, so the service locator must already hold those services.
 */
using System;
using System.Collections.Generic;
using Cloud;
using UniRx;
using UnityEngine;

public class VersionUpgradeService : IVersionUpgradeService
{
    private readonly ICloudLoadSaveService _cloudLoadSaveService;
    private readonly List<AscensionLevelData> _ascensionLevelData;
    private readonly Dictionary<int, int> _prestigeToCustomer;

    public VersionUpgradeService()
    {
        var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        this._prestigeToCustomer = settingsService.Load<VisitDirectorSettings>().PrestigeToCustomerTier;
        _cloudLoadSaveService = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();
        _ascensionLevelData = settingsService.GetAscensionLevels();
    }

    public IObservable<Unit> Upgrade()
    {
        var playerCloudData = _cloudLoadSaveService.GetPlayerData();
        var persistedVersionString = playerCloudData.PersistedWithVersion;
        AppVersion version = AppVersionHelper.ParseVersionString(persistedVersionString);
        
        
        
        Debug.LogFormat("#VersionUpgrade# {0} -> {1}", persistedVersionString, version);
        // The migration runs on Observable.Start's scheduler, but serialising and saving happen
        // back on the main thread.
        return Observable.Start(() =>
            {
                if (ShouldUpdateToV1_1(version))
                {
                    UpdateToV1_1(playerCloudData);
                    return true;
                }
                
                return false;
            })
            .ObserveOnMainThread()
            .SelectMany(upgraded =>
            {
                if (upgraded)
                {
                    playerCloudData.SerializeData();
                    return playerCloudData.Save(false);
                }
                // No upgrade still yields one Unit, so callers can chain on the result either way.
                return Observable.ReturnUnit();
            });
    }

    /// <summary>
    /// Compares the major and minor numbers, so only versions older than v1.1 are upgraded.
    /// </summary>
    private bool ShouldUpdateToV1_1(AppVersion version)
    {
        // Examples: 0.9 and 1.0 are upgraded, while 1.1 and 2.0 are not.
        return version.Major < 1 || (version.Major == 1 && version.Minor < 1);
    }

    private void UpdateToV1_1(PlayerCloudData state)
    {
        Debug.Log("[VersionUpgradeService] Upgrading to v1.1.x");
        // Prestiges to customer tiers
        int version1_0Prestige = state.SaveGame.Prestige.Value;
        int tierForCurrentPrestige = GetVersion1_0CustomerTier(version1_0Prestige);

        var gymLevel = state.SaveGame.Level.Value;
        int newCustomerTier = GetV1_1CustomerTier(gymLevel);
        state.SaveGame.CustomerTier.Value = newCustomerTier;

        // A prestige with no mapping (-1) leaves Crowns unchanged; only the tier is recomputed.
        if (tierForCurrentPrestige >= 0)
        {
            // A new tier above the old one resets crowns to 0, equal tiers keep them, and a lower
            // new tier pays back the crown costs of the tiers lost.
            if (tierForCurrentPrestige < newCustomerTier)
            {
                // Gym level for tier up reached no crowns.
                state.SaveGame.Crowns.Value = 0;
            }
            else if (tierForCurrentPrestige > newCustomerTier)
            {
                state.SaveGame.Crowns.Value = GetCrownsCompensationForTierReduction(tierForCurrentPrestige, newCustomerTier);
            }
        }
    }

    private int GetVersion1_0CustomerTier(int prestigeLevel)
    {
        // Map prestige to tier
        if (!_prestigeToCustomer.ContainsKey(prestigeLevel))
        {
            return -1;
        }

        return _prestigeToCustomer[prestigeLevel];
    }

    private int GetV1_1CustomerTier(int gymLevel)
    {
        // The tier is the index of the first ascension level at or above the gym level, or the
        // count if there is none. With levels 10, 20 and 30, gym level 10 gives 0, 15 gives 1 and
        // 35 gives 3.
        int numTiers = _ascensionLevelData.Count;
        int tier = numTiers;

        for (int i = 0; i < numTiers; i++)
        {
            if (_ascensionLevelData[i].Level >= gymLevel)
            {
                tier = i;
                break;
            }
        }

        return tier;
    }

    private int GetCrownsCompensationForTierReduction(int oldTier, int newTier)
    {
        int compensation = 0;
        // Sums CrownsCost for the indices from newTier to oldTier−1. Example: old tier 3 and new
        // tier 1 add the costs at indices 1 and 2.
        for (int i = newTier; i < oldTier; i++)
        {
            compensation += _ascensionLevelData[i].CrownsCost;
        }

        return compensation;
    }
}
