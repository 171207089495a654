/*
 * Analytics tracking contract covering currency flows for coins, gems, crowns and XP, purchases,
 * competitions, quests, player tasks, staff hiring, regular customers, entity and room placement,
 * and assorted UI and gym events. It also carries the late-init and destroy lifecycle hooks.
 */
using AI;

public interface IAnalyticsService : IService, ILateInitializable, IDestroyable
{
    /// <summary>
    /// Sink methods track currency leaving, source methods currency arriving; each names the item
    /// type and GUID.
    /// </summary>
    void TrackCoinsSink(string itemType, string itemGUID, int amount);
    void TrackCoinsSource(string itemType, string itemGUID, int amount);
    void TrackGemsSink(string itemType, string itemGUID, int amount);
    void TrackGemsSource(string itemType, string itemGUID, int amount);
    /// <summary>
    /// XP is tracked as a float, unlike the integer currency amounts.
    /// </summary>
    void TrackXpSource(string itemType, string itemGUID, float amount);
    void TrackCrownsSource(string itemType, string itemGUID, int amount);
    void TrackCrownsSink(string itemType, string itemGUID, int amount);
    /// <summary>
    /// Takes a currency code and decimal amount rather than an in-game currency count.
    /// </summary>
    void TrackVirtualGoodsPurchase(string currencyCode, decimal amount, string itemId);
    /// <summary>
    /// Begin and end bracket one minigame play; only the end reports the score.
    /// </summary>
    void TrackCompetitionPlayBegin(StatName stat);
    void TrackCompetitionPlayEnd(StatName stat, int score);
    void TrackQuestProgress(Quests.ActionTrackAnalytics.Progress progress, string questName, string progression);
    void TrackPlayerTaskStart(string taskName);
    void TrackPlayerTaskComplete(string taskName);
    void TrackStaffHire(StaffType staffType, ContractLength contractLength);
    void TrackCompetitionEnter(CompetitionType competitionType, StatName stat);
    void TrackPlayerRegistered(string type);
    void TrackEquipmentSpeedup(string equipmentType, string equipmentName);
    void TrackRegularCommand(CustomerCommand cmd);
    void TrackRegularCustomerPurchase(int stars);
    void TrackRegularRetire();
    void TrackRegularInjured();
    void TrackRegularInjurySpeedup();
    void TrackEntityPlaced(string entityType, string itemName, bool isBeingMoved);
    void TrackRoomPlaced(string roomName);
    void TrackCoinsCollect(int amount);
    void TrackOfflineIncome(int amount);
    void TrackFurnitureRetention(string equipmentName);
    void TrackGemPopup(string fromWindow);
    void TrackCameraRotate();
    void TrackEntityMoved();
    void TrackAscension(int customerTier);
    void TrackDailyClaimButton(string dailyName);
    void TrackRushHourActivation();
    void TrackGymClean(float renneTro);
    void TrackCampaignRewardClaimed(int day);
    void TrackGymAssign(string regularName);
}
