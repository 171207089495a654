/*
 * Settings are ScriptableObject-style assets found by exact type. All of them are loaded together
 * on the first miss, and each one is initialised and stored the first time its type is asked for.
 * Entity templates and CSV tables share one string-keyed cache, so each is read once per service
 * and every caller gets the same list object. LoadDataList turns a CSV text asset into rows of
 * header/value cells. LoadEntities and the table readers build on it, and the entity getters
 * combine into the all-entity sequences.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using UniRx;
using UnityEngine;

/// <summary>
/// Answers every settings and game-data question from Assets/Resources at once: settings assets
/// under "Settings" (keyed by their type, whatever the file is called), entity templates under
/// "Entities/..." completed from the CSV table of the same kind under "Data/CSV", and the other
/// tables one object per row.
/// </summary>
public class SettingsService : ISettingsService
{
    private const string SettingsFolder = "Settings";
    /// <summary>
    /// Ends in a slash because table names are appended directly, for example "Data/CSV/" +
    /// "Staff".
    /// </summary>
    private const string CsvFolder = "Data/CSV/";

    /// <summary>
    /// Per-type memo: once a type is stored here, its asset's Init(this) is never called again.
    /// </summary>
    private readonly Dictionary<System.Type, GymWorld.Settings> _settings = new Dictionary<System.Type, GymWorld.Settings>();
    /// <summary>
    /// One cache for entities, names and tables. Cached casts whatever is stored under a key, so
    /// each key must always hold the same type.
    /// </summary>
    private readonly Dictionary<string, object> _cache = new Dictionary<string, object>();
    /// <summary>
    /// Filled on the first uncached Load and reused for every type requested afterwards.
    /// </summary>
    private GymWorld.Settings[] _settingsAssets;

    public T Load<T>() where T : GymWorld.Settings
    {
        if (_settings.TryGetValue(typeof(T), out var loaded))
        {
            return (T)loaded;
        }

        if (_settingsAssets == null)
        {
            _settingsAssets = Resources.LoadAll<GymWorld.Settings>(SettingsFolder);
        }
        // Exact type match, so an asset of a derived type does not answer Load of its base type.
        // Among same-typed assets, the first found is used.
        var settings = _settingsAssets.FirstOrDefault(s => s.GetType() == typeof(T));
        if (settings == null)
        {
            Debug.LogErrorFormat("No {0} asset in Resources/{1}", typeof(T).Name, SettingsFolder);
            // A miss is not stored, so each later call for the type searches and logs again.
            return null;
        }
        // Stored before Init, so an Init that calls Load for its own type gets this instance back
        // instead of recursing.
        _settings[typeof(T)] = settings;
        settings.Init(this);
        return (T)settings;
    }

    public List<List<CSVData>> LoadDataList(string path)
    {
        var asset = Resources.Load<TextAsset>(path);
        var rows = new List<List<CSVData>>();
        // Invariant culture keeps number parsing the same whatever the device locale.
        var config = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture) { IgnoreBlankLines = true };
        using (var csv = new CsvReader(new StringReader(asset.text), config))
        {
            // The first Read plus ReadHeader consume the header row. Headers are trimmed so that "
            // name" still matches "name".
            csv.Read();
            csv.ReadHeader();
            var header = csv.HeaderRecord.Select(h => h.Trim()).ToArray();
            while (csv.Read())
            {
                // Cells are paired with headers by position. Header "name,price" and row
                // "Bench,50" give [name=Bench, price=50].
                rows.Add(header.Select((column, i) => new CSVData { ColumnName = column, Data = csv.GetField(i) }).ToList());
            }
        }
        return rows;
    }

    public Floor[] GetFloorTiles()
    {
        // Floors are cached as an array, the other kinds as lists. Each is shared by every caller.
        return Cached("Floors", () => LoadEntities<Floor>("Floors").ToArray());
    }

    public List<GymEquipment> GetGymEquipment()
    {
        return Cached("GymEquipment", () => LoadEntities<GymEquipment>("GymEquipment"));
    }

    public List<Furniture> GetFurniture()
    {
        return Cached("Furniture", () => LoadEntities<Furniture>("Furniture"));
    }

    public List<Decoration> GetDecorations()
    {
        return Cached("Decorations", () => LoadEntities<Decoration>("Decorations"));
    }

    public List<Room> GetRooms()
    {
        return Cached("Rooms", () => LoadEntities<Room>("Rooms"));
    }

    public IEnumerable<Entity> GetAllGameEntities()
    {
        // Rooms come after all physical entities in the sequence.
        return GetAllPhysicalGameEntities().Cast<Entity>().Concat(GetRooms());
    }

    public IEnumerable<PhysicalEntity> GetAllPhysicalGameEntities()
    {
        // Floors, then equipment, furniture and decorations. Each kind is loaded and cached on its
        // first use.
        return GetFloorTiles().Cast<PhysicalEntity>()
            .Concat(GetGymEquipment())
            .Concat(GetFurniture())
            .Concat(GetDecorations());
    }

    public List<HeadhunterLevelData> GetHeadhunterData()
    {
        return ReadTable<HeadhunterLevelData>("Headhunter");
    }

    public List<RegularShopAttractOption> GetRegularsData()
    {
        return ReadTable<RegularShopAttractOption>("Regulars");
    }

    public List<StaffData> GetStaffData()
    {
        return ReadTable<StaffData>("Staff");
    }

    public List<StaffData> GetStaffDataRushHour()
    {
        return ReadTable<StaffData>("StaffRushHour");
    }

    public List<DailyQuestRewardData> GetDailyQuestRewards()
    {
        return ReadTable<DailyQuestRewardData>("DailyQuestRewards");
    }

    public List<AscensionLevelData> GetAscensionLevels()
    {
        return ReadTable<AscensionLevelData>("Ascension");
    }

    public List<CompetitionRewardData> GetCompetitionRewards()
    {
        return ReadTable<CompetitionRewardData>("CompetitionRewards");
    }

    public List<CampaignRewardData> GetCampaignRewards()
    {
        return ReadTable<CampaignRewardData>("CampaignRewards");
    }

    /// <summary>
    /// The names table is read by column: each header maps to the names under it.
    /// </summary>
    public Dictionary<string, List<string>> GetNamesDB()
    {
        // Cells are grouped by column. Header "a,b" with rows "x,y" and "z,w" gives a→[x,z] and
        // b→[y,w], keeping row order.
        return Cached("Names", () => LoadDataList(CsvFolder + "Names")
            .SelectMany(row => row)
            .GroupBy(cell => cell.ColumnName)
            .ToDictionary(column => column.Key, column => column.Select(cell => cell.Data).ToList()));
    }

    public Storyteller[] GetStoryTellers()
    {
        // Not stored in the cache; every call goes back to Resources.
        return Resources.Load<StorytellerData>("Data/Storytellers").Storytellers;
    }

    public Dictionary<StatName, MinigameSettings> GetAllMinigameSettings()
    {
        // A new dictionary on each call, but the settings inside come from Load's per-type memo.
        return new Dictionary<StatName, MinigameSettings>
        {
            { StatName.Strength, Load<MinigameStrengthSettings>() },
            { StatName.Speed, Load<MinigameSpeedSettings>() },
            { StatName.Beauty, Load<MinigameBeautySettings>() }
        };
    }

    public IObservable<RoomData> GetMinigameRoomData(string minigameRoom)
    {
        return RoomData.LoadLevel(minigameRoom);
    }

    private T Cached<T>(string key, System.Func<T> load)
    {
        if (!_cache.TryGetValue(key, out var value))
        {
            // load runs only on a miss. Whatever it returns, null included, is stored and returned
            // on later calls.
            _cache[key] = value = load();
        }
        return (T)value;
    }

    private List<T> ReadTable<T>(string table) where T : new()
    {
        // The table name doubles as the cache key, so each table is parsed once.
        return Cached(table, () => CSVImport.ReadAll<T>(LoadDataList(CsvFolder + table)));
    }

    /// <summary>
    /// The templates of one kind, each completed from the table row whose "name" is the asset's
    /// name; a kind without a table keeps the asset's own values.
    /// </summary>
    private List<T> LoadEntities<T>(string kind) where T : Entity
    {
        var templates = Resources.LoadAll<T>("Entities/" + kind).ToList();
        // Checked before parsing, so a kind with assets but no table never touches LoadDataList.
        if (Resources.Load<TextAsset>(CsvFolder + kind) == null)
        {
            return templates;
        }

        foreach (var row in LoadDataList(CsvFolder + kind))
        {
            // Each row is matched by its "name" cell against the asset's object name, an exact
            // comparison.
            var name = row.FirstOrDefault(cell => cell.ColumnName == "name").Data;
            var template = templates.FirstOrDefault(t => t.name == name);
            if (template == null)
            {
                // Rows without a matching asset are skipped. Assets without a row keep their
                // authored values.
                Debug.LogWarningFormat("No {0} template named {1}", kind, name);
                continue;
            }
            // Fills the loaded asset in place, so the returned template itself carries the table
            // values.
            CSVImport.Fill(template, row);
        }
        return templates;
    }
}
