/// <summary>
/// Implements the same interfaces as the live analytics service, with every method body empty.
/// LateInit subscribes to nothing, Destroy has nothing to dispose, and every Track call returns at
/// once without sending anything. It can stand in wherever an IAnalyticsService is expected when no
/// events should reach the analytics backend. Because it holds no state, its methods can be called
/// in any order and any number of times.
/// </summary>
public class AnalyticsServiceMock : IAnalyticsService, IService, ILateInitializable, IDestroyable
{
    public void Destroy()
    {
    }

    public void LateInit()
    {
    }

    public void TrackCoinsCollect(int amount)
    {
    }

    public void TrackCoinsSink(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackCoinsSource(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackCompetitionEnter(CompetitionType competitionType, StatName stat)
    {
    }

    public void TrackCompetitionPlayBegin(StatName stat)
    {
    }

    public void TrackCompetitionPlayEnd(StatName stat, int score)
    {
    }

    public void TrackEntityPlaced(string entityType, string itemName, bool isBeingMoved)
    {
    }

    public void TrackEquipmentSpeedup(string equipmentType, string equipmentName)
    {
    }

    public void TrackGemsSink(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackGemsSource(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackOfflineIncome(int amount)
    {
    }

    public void TrackPlayerRegistered(string type)
    {
    }

    public void TrackQuestProgress(Quests.ActionTrackAnalytics.Progress progress, string questName, string progression)
    {
    }

    public void TrackRegularCommand(CustomerCommand cmd)
    {
    }

    public void TrackRegularCustomerPurchase(int stars)
    {
    }

    public void TrackRegularInjured()
    {
    }

    public void TrackRegularInjurySpeedup()
    {
    }

    public void TrackRegularRetire()
    {
    }

    public void TrackRoomPlaced(string roomName)
    {
    }

    public void TrackStaffHire(StaffType staffType, ContractLength contractLength)
    {
    }

    public void TrackVirtualGoodsPurchase(string currencyCode, decimal amount, string itemId)
    {
    }

    public void TrackXpSource(string itemType, string itemGUID, float amount)
    {
    }

    public void TrackFurnitureRetention(string equipmentName)
    {
    }

    public void TrackGemPopup(string fromWindow)
    {
    }

    public void TrackCameraRotate()
    {
    }

    public void TrackEntityMoved()
    {
    }

    public void TrackCrownsSource(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackCrownsSink(string itemType, string itemGUID, int amount)
    {
    }

    public void TrackAscension(int customerTier)
    {
    }

    public void TrackPlayerTaskStart(string taskName)
    {
    }

    public void TrackPlayerTaskComplete(string taskName)
    {
    }

    public void TrackDailyClaimButton(string dailyName)
    {
    }

    public void TrackRushHourActivation()
    {
    }

    public void TrackGymClean(float renneTro)
    {
    }

    public void TrackCampaignRewardClaimed(int day)
    {
    }

    public void TrackGymAssign(string regularName)
    {
    }
}
