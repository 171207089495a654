/*
 * Forwards game events to the GameAnalytics SDK as design, resource, progression and business
 * events. InitGameAnalytics starts the SDK. LateInit subscribes to the window service's open
 * stream and the level service's level, and Destroy disposes those subscriptions through the
 * shared CompositeDisposable. The Track methods are called from outside. Each one builds a
 * colon-separated event id or picks a currency key such as "SC", "HC" or "crowns" and sends a
 * single SDK call. The level handler keeps the previous level in a field so that it can report how
 * many levels were gained.
 */
using GameAnalyticsSDK;
using UniRx;

public class AnalyticsService : IAnalyticsService, IService, ILateInitializable, IDestroyable
{
    /// <summary>
    /// Holds the two subscriptions made in LateInit. Disposing it in Destroy stops both window-open
    /// and level-up reporting.
    /// </summary>
    private readonly CompositeDisposable _disposables;
    /// <summary>
    /// Last level seen by OnLevelChanged, starting at 0. Each new level is compared with it to get
    /// the number of levels gained.
    /// </summary>
    private int prevLevel;

    public AnalyticsService()
    {
        _disposables = new CompositeDisposable();
    }

    /// <summary>
    /// This is the only member here that starts the SDK. Neither the constructor nor LateInit calls
    /// it, so the owner must call it.
    /// </summary>
    public void InitGameAnalytics()
    {
        GameAnalytics.Initialize();
    }

    /// <summary>
    /// Reports window opens and level-ups once the gym services are up.
    /// </summary>
    public void LateInit()
    {
        // AddTo registers the subscription in _disposables, so Destroy ends it. Both services are
        // looked up here rather than in the constructor, so they must be registered by the time
        // LateInit runs.
        Singleton<ServiceLocator>.Instance.GetService<IWindowService>().OnWindowOpened().Subscribe(OnWindowOpened).AddTo(_disposables);
        Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>().Level.Subscribe(OnLevelChanged).AddTo(_disposables);
    }

    private static void OnWindowOpened(WindowType windowOpened)
    {
        // WindowType.None is filtered out, so no event ending in ":None" is sent.
        if (windowOpened == WindowType.None)
            return;

        // The enum member's name is appended after the last colon of the event id.
        GameAnalytics.NewDesignEvent("featureUsed:UI:windowOpen:" + windowOpened);
    }

    #region creditsonly

    private void OnLevelChanged(int level)
    {
        // Because prevLevel starts at 0, the first level received counts as a gain from zero. A
        // first value of 12 gives diff 12, and a later 13 gives diff 1.
        int diff = level - prevLevel;

        // A drop or a repeated level gives diff of 0 or less and sends nothing.
        if (diff > 0)
        {
            // Reports the gain as a resource source of diff units of the "level" currency, so a
            // jump of several levels is one event with that amount.
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "level", diff, "level", "other");
            GameAnalytics.NewDesignEvent("metagame:playerLevelUp:" + level);
            // Custom dimension 01 is set to the bucket name for the new level, for example
            // "level6_8" for level 7.
            GameAnalytics.SetCustomDimension01(GetDimensionOnLevel(level));
        }

        // prevLevel is updated even when the level fell. A later rise is therefore measured from
        // the lower value: 10, then 8, then 9 reports a gain of 1.
        prevLevel = level;
    }

    /// <summary>
    /// Maps a level to a bucket name by testing the ranges in order, so the first matching branch
    /// wins. Levels 1 to 5 get their own names, so 3 gives "level3" and 23 gives "level21_25".
    /// </summary>
    private string GetDimensionOnLevel(int level)
    {
        string dim = "level";

        if (level == 1)
            dim += "1";
        else if (level == 2)
            dim += "2";
        else if (level == 3)
            dim += "3";
        else if (level == 4)
            dim += "4";
        else if (level == 5)
            dim += "5";
        else if (level >= 6 && level <= 8)
            dim += "6_8";
        else if (level >= 9 && level <= 11)
            dim += "9_11";
        else if (level >= 12 && level <= 15)
            dim += "12_15";
        else if (level >= 16 && level <= 20)
            dim += "16_20";
        else if (level >= 21 && level <= 25)
            dim += "21_25";
        else if (level >= 26 && level <= 30)
            dim += "26_30";
        else if (level >= 31 && level <= 40)
            dim += "31_40";
        else if (level >= 41 && level <= 50)
            dim += "41_50";
        else if (level >= 51 && level <= 60)
            dim += "51_60";
        else if (level >= 61 && level <= 70)
            dim += "61_70";
        else if (level >= 70 && level <= 160)
            dim += "70_160";

        // A level that matches no branch, such as 0 or 161, returns just "level".
        return dim;
    }

    #endregion

    #region AnalyticsService members

    public void Destroy()
    {
        // Ends the window and level subscriptions. After this, only calls to the Track methods
        // send events.
        _disposables.Dispose();
    }

    public void TrackCoinsSink(string itemType, string itemGUID, int amount)
    {
        // Zero and negative amounts are dropped. Every resource Track method below has the same
        // guard, so only positive flows reach the SDK.
        if (amount <= 0)
            return;

        // "SC" is the currency key for coins. The item type and the GUID become the event's item
        // type and item id.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "SC", amount, itemType, itemGUID);
    }

    public void TrackCoinsSource(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
            return;

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "SC", amount, itemType, itemGUID);
    }

    public void TrackGemsSink(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
            return;

        // Gems use the "HC" currency key, with the same sink and source pattern as coins.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "HC", amount, itemType, itemGUID);
    }

    public void TrackGemsSource(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
            return;

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "HC", amount, itemType, itemGUID);
    }

    public void TrackXpSource(string itemType, string itemGUID, float amount)
    {
        if (amount <= 0)
            return;

        // XP amounts are floats and go through unchanged, so fractional XP is reported as it is.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "xp", amount, itemType, "other");
    }

    public void TrackCrownsSource(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
            return;

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "crowns", amount, itemType, itemGUID);
    }

    public void TrackCrownsSink(string itemType, string itemGUID, int amount)
    {
        if (amount <= 0)
            return;

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "crowns", amount, itemType, itemGUID);
    }

    public void TrackVirtualGoodsPurchase(string currencyCode, decimal amount, string itemId)
    {
        // The cast truncates toward zero after scaling: 4.99m becomes 499 cents, and 1.999m
        // becomes 199.
        int amountInCents = (int) (amount * 100);

        // Sent as a business event with the fixed item type "IAP" and cart type "iap".
        GameAnalytics.NewBusinessEvent(currencyCode, amountInCents, "IAP", itemId, "iap");
    }

    public void TrackCompetitionPlayBegin(StatName stat)
    {
        // A tourney game opens a progression under "tourneyGame" with the stat's name, and
        // TrackCompetitionPlayEnd closes the same pair with Complete and the score.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "tourneyGame", stat.ToString());
        GameAnalytics.NewDesignEvent("featureUsed:tourney:playGame");
    }

    public void TrackCompetitionPlayEnd(StatName stat, int score)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "tourneyGame", stat.ToString(), score);
    }

    public void TrackQuestProgress(Quests.ActionTrackAnalytics.Progress progress, string questName, string progression)
    {
        // Stays Undefined for the Undefined case and for any value that no case matches.
        GAProgressionStatus status = GAProgressionStatus.Undefined;

        switch (progress)
        {
            case Quests.ActionTrackAnalytics.Progress.Undefined:
                status = GAProgressionStatus.Undefined;
                break;
            case Quests.ActionTrackAnalytics.Progress.Started:
                status = GAProgressionStatus.Start;
                break;
            case Quests.ActionTrackAnalytics.Progress.Completed:
                status = GAProgressionStatus.Complete;
                break;
            default:

                break;
        }

        // A null or empty progression sends a two-level progression of "quests" and the quest
        // name. Otherwise the progression string is added as the third level.
        if (string.IsNullOrEmpty(progression))
            GameAnalytics.NewProgressionEvent(status, "quests", questName);
        else
            GameAnalytics.NewProgressionEvent(status, "quests", questName, progression);
    }

    public void TrackPlayerTaskStart(string taskName)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Tasks", taskName);
    }

    public void TrackPlayerTaskComplete(string taskName)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Tasks", taskName);
    }

    public void TrackStaffHire(StaffType staffType, ContractLength contractLength)
    {
        // The contract length is converted to days and sent as the design event's numeric value
        // under "StaffHire:" plus the staff type's name.
        int lengthInDays = BaseExtensions.GetContractLengthInDays(contractLength);

        GameAnalytics.NewDesignEvent($"StaffHire:{staffType}", lengthInDays);
    }

    public void TrackCompetitionEnter(CompetitionType competitionType, StatName stat)
    {
        GameAnalytics.NewDesignEvent($"Competition:Join:{stat}:{competitionType}");
    }

    public void TrackPlayerRegistered(string type)
    {
        GameAnalytics.NewDesignEvent($"featureUsed:login:registrationComplete:" + type);
    }

    public void TrackEquipmentSpeedup(string equipmentType, string equipmentName)
    {
        GameAnalytics.NewDesignEvent($"featureUsed:speedUpExercise:{equipmentType}:{equipmentName}");
    }

    public void TrackRegularCommand(CustomerCommand cmd)
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:queueCommand:" + cmd.Name);
    }
    
    public void TrackRegularCustomerPurchase(int stars)
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:purchased", stars);
    }

    public void TrackRegularRetire()
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:retired");
    }

    public void TrackRegularInjured()
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:getInjured");
    }

    public void TrackRegularInjurySpeedup()
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:injuryQuickRecovery");
    }

    public void TrackEntityPlaced(string entityType, string itemName, bool isBeingMoved)
    {
        // The bool is formatted by C# as "True" or "False", so the id ends in "beingMovedTrue" or
        // "beingMovedFalse".
        GameAnalytics.NewDesignEvent($"featureUsed:placeItem:{entityType}:{itemName}:beingMoved{isBeingMoved}");
    }

    public void TrackRoomPlaced(string roomName)
    {
        GameAnalytics.NewDesignEvent($"featureUsed:placeRoom:{roomName}");
    }

    public void TrackCoinsCollect(int amount)
    {
        // Active and offline income use separate event ids, each with the collected amount as the
        // value.
        GameAnalytics.NewDesignEvent("featureUsed:machine:activeIncomeCollect", amount);
    }
    
    public void TrackOfflineIncome(int amount)
    {
        GameAnalytics.NewDesignEvent("featureUsed:machine:offlineIncomeCollect", amount);
    }

    public void TrackFurnitureRetention(string furnitureName)
    {
        GameAnalytics.NewDesignEvent("featureUsed:furnitureRetention:" + furnitureName);
    }

    public void TrackGemPopup(string fromWindow)
    {
        GameAnalytics.NewDesignEvent("featureUsed:gemPopupShown:" + fromWindow);
    }

    public void TrackCameraRotate()
    {
        GameAnalytics.NewDesignEvent("featureUsed:cameraRotate");
    }

    public void TrackEntityMoved()
    {
        GameAnalytics.NewDesignEvent("featureUsed:entityMoved");
    }

    public void TrackAscension(int customerTier)
    {
        GameAnalytics.NewDesignEvent("featureUsed:ascend", customerTier);
    }

    public void TrackDailyClaimButton(string dailyName)
    {
        GameAnalytics.NewDesignEvent($"Design:FeatureUsed:ClaimTasks:{dailyName}");
    }

    public void TrackRushHourActivation()
    {
        GameAnalytics.NewDesignEvent("featureUsed:rushHour");
    }

    public void TrackGymClean(float renneTro)
    {
        // The float argument is sent as the event value without change.
        GameAnalytics.NewDesignEvent("featureUsed:gymClean", renneTro);
    }

    public void TrackCampaignRewardClaimed(int day)
    {
        GameAnalytics.NewDesignEvent("featureUsed:campaignRewardClaimed", day);
    }

    public void TrackGymAssign(string regularName)
    {
        GameAnalytics.NewDesignEvent("featureUsed:regular:assignToGym:" + regularName);
    }

    #endregion
}
