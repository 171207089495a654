/*
 * Holds customer visit tuning plus three lookup tables built at runtime from data lists: max
 * customers per player level, the rush hour version of that table, and customer tier per prestige.
 * Unity does not serialize Dictionary fields, so these tables are null until Init runs. Each call
 * to Init replaces them with new dictionaries. All three are built the same way: scan each row's
 * cells for two column names, parse both as integers, and add the pair.
 */
using System.Collections.Generic;
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "VisitDirector", menuName = "Settings/VisitDirector")]
public class VisitDirectorSettings : GymWorld.Settings
{
    public Dictionary<int, int> LevelToMaxCustomers;
    public Dictionary<int, int> LevelToMaxCustomersRush;
    public Dictionary<int, int> PrestigeToCustomerTier;
        
    [Header("Ascension")] 
    public Stamina[] CustomerTiers;
    public bool AscendOnlyWhenMaxedOutLevel = false;
    
    [Header("Prefabs")] 
    public GameObject CustomerPrefab;
    public GameObject RegularCustomerPrefab;
    public GameObject MaleModel;
    public GameObject FemaleModel;
    
    [Header("Customer Save Game")] 
    [Range(0f, 1f)]
    public float[] PercentOfMaxCustomersSpawnedOnLoadGame;
    
    public float BaseSpawnRate = 30f;
    public int SpawnCooldownDuringRushHour = 3;
    public int PreferredFurnitureEnabledOnLevel = 3;

    [Header("RegularsShop")]
    public int AllowRetireFirstRegularLevel = 10;
    [Range(0f, 1f)]
    public float PercentOfGymEquipmentOccupiedOnStart = 0.2f;

    public int LevelNeededForPersistingCustomers = 10;

    public override void Init(ISettingsService settingsService)
    {
        LevelToMaxCustomers = new Dictionary<int, int>();
            
        var levelMaxCustomersEntries = settingsService.LoadDataList("Data/CSV/MaxCustomers");
        foreach (var c in levelMaxCustomersEntries)
        {
            // If a row lacks a column, -1 stays as its key or value. Two such rows share key -1,
            // and the second Add throws ArgumentException.
            var playerLevel = -1;
            var maxCustomers = -1;
            foreach (var d in c)
            {
                // Column names must match exactly, including case, and int.Parse throws on
                // non-integer text. For example, PlayerLevel 3 with MaxCustomers 12 adds the entry
                // 3 to 12.
                if (d.ColumnName == "PlayerLevel")
                {
                    playerLevel = int.Parse(d.Data);
                    continue;
                }

                if (d.ColumnName == "MaxCustomers")
                {
                    maxCustomers = int.Parse(d.Data);
                    continue;
                }
            }
            // Dictionary.Add throws on a duplicate key, so each PlayerLevel may appear only once
            // in the table.
            LevelToMaxCustomers.Add(playerLevel, maxCustomers);
        }

        LevelToMaxCustomersRush = new Dictionary<int, int>();
        // Reuses the same variable for the rush hour table, which is parsed with the same column
        // names.
        levelMaxCustomersEntries = settingsService.LoadDataList("Data/CSV/RushHour");
        foreach (var c in levelMaxCustomersEntries)
        {
            var playerLevel = -1;
            var maxCustomers = -1;
            foreach (var d in c)
            {
                if (d.ColumnName == "PlayerLevel")
                {
                    playerLevel = int.Parse(d.Data);
                    continue;
                }

                if (d.ColumnName == "MaxCustomers")
                {
                    maxCustomers = int.Parse(d.Data);
                    continue;
                }
            }
            LevelToMaxCustomersRush.Add(playerLevel, maxCustomers);
        }

        PrestigeToCustomerTier = new Dictionary<int, int>();

        var prestigeEntries = settingsService.LoadDataList("Data/CSV/Prestige");
        foreach (var c in prestigeEntries)
        {
            var prestige = -1;
            var tier = -1;
            foreach (var d in c)
            {
                if (d.ColumnName == "Prestige")
                {
                    prestige = int.Parse(d.Data);
                    continue;
                }

                // This column name contains a space and must match exactly.
                if (d.ColumnName == "Customer Tier")
                {
                    tier = int.Parse(d.Data);
                    continue;
                }
            }
            PrestigeToCustomerTier.Add(prestige, tier);
        }
    }
}
