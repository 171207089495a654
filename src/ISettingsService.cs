/*
 * Access point for game data tables. It returns floors, equipment, furniture, decorations, rooms,
 * and the headhunter, regulars and staff data. It also provides the names database, minigame
 * settings by stat, reward tables, ascension levels and storytellers, plus a generic loader for
 * Settings subclasses and a CSV list loader.
 */
using System.Collections.Generic;
using UniRx;

public interface ISettingsService : IService
{
    Floor[] GetFloorTiles();
    List<GymEquipment> GetGymEquipment();
    List<Furniture> GetFurniture();
    List<Decoration> GetDecorations();
    List<Room> GetRooms();
    List<HeadhunterLevelData> GetHeadhunterData();
    List<RegularShopAttractOption> GetRegularsData();
    List<StaffData> GetStaffData();
    /// <summary>
    /// A staff list separate from GetStaffData, for rush hour.
    /// </summary>
    List<StaffData> GetStaffDataRushHour();
    IEnumerable<Entity> GetAllGameEntities();
    IEnumerable<PhysicalEntity> GetAllPhysicalGameEntities();
    T Load<T>() where T : GymWorld.Settings;
    /// <summary>
    /// Returns the data read from the given path as a list of CSVData lists.
    /// </summary>
    List<List<CSVData>> LoadDataList(string path);
    Dictionary<string, List<string>> GetNamesDB();
    Dictionary<StatName, MinigameSettings> GetAllMinigameSettings();
    /// <summary>
    /// The only asynchronous member: a minigame room's data arrives through an observable.
    /// </summary>
    IObservable<RoomData> GetMinigameRoomData(string minigameRoom);
    List<DailyQuestRewardData> GetDailyQuestRewards();
    List<AscensionLevelData> GetAscensionLevels();
    List<CompetitionRewardData> GetCompetitionRewards();
    List<CampaignRewardData> GetCampaignRewards();
    Storyteller[] GetStoryTellers();
}
