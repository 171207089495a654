using System.Collections.Generic;
using Cloud;
using UnityEngine;

/// <summary>
/// The gym scene's bootstrapper: registers, in Awake, each gym service that does not register
/// itself, in the order their Init needs (the economy first: most Inits read the level or the
/// coins). Rush hour and the dirt day (RenneTro) are registered only when the server switches the
/// feature on.
/// </summary>
public class GymBootstrapper : Bootstrapper
{
    protected override void Awake()
    {
        // The HUD and the screen scale, which the camera tracking reads in its Init.
        UIPositioner.Init();

        var services = Singleton<ServiceLocator>.Instance;
        var features = services.GetService<ICloudLoadSaveService>().GetRequest<GetFeaturesRequest>();

        services.RegisterService(new CoinsService());
        services.RegisterService(new GemsService());
        services.RegisterService(new LevelXPService());
        services.RegisterService(new CrownsService());
        services.RegisterService(new MedalsService());
        services.RegisterService(new Gym());
        services.RegisterService(new CollisionService());
        services.RegisterService(new FloorService());
        services.RegisterService(new Staff());
        services.RegisterService(new WindowService());
        services.RegisterService(new EntitySelection.EntitySelectionService());
        services.RegisterService(new PurchaseService());
        services.RegisterService(new SoundService());
        services.RegisterService(new NameService());
        services.RegisterService(new AscensionService());
        services.RegisterService(new Quests.QuestService());
        services.RegisterService(new Quests.PlayerTasksService());
        services.RegisterService(new CampainRewards.CampaignRewardsService());
        if (features.IsRushHourEnabled)
        {
            services.RegisterService(new RushHour.RushHourService());
        }
        if (features.IsDirtDayEnabled)
        {
            services.RegisterService(new RenneTro.RenneTroService());
            services.RegisterService(new RenneTro.DecorationWarningService());
        }
        services.RegisterService(new DotHighlightService());
        services.RegisterService(new CameraTrackingService());
        // The wall service follows the camera turns of this rotate module.
        var rotateInputModule = new RotateInputModule();
        services.RegisterService(rotateInputModule);
        services.RegisterService(new InputReceiver(new InputReceiverSettings
        {
            StationaryNonObjects = new List<IHoldPointerStationary> { new InputCleanUpModule() },
            DraggableNonObjects = new List<IDraggable> { new CameraDragInputModule() },
            ClickableNonObjects = new List<IClickable> { new RegularGoToInputModule() },
            PinchableNonObjects = new List<IPinchable> { new ZoomInputModule(), rotateInputModule }
        }));
        services.RegisterService(new FloorHighlighter());
        services.RegisterService(new WallService());
        services.RegisterService(new AI.RunnerService());
        services.RegisterService(new GymProfileService());
        services.RegisterService(new Statistics.GameStatisticsService());
        services.RegisterService(new TournamentAutoplay());
        services.RegisterService(new CompetitionsService());
        services.RegisterService(new GemsPopupService());
        services.RegisterService(new InAppPurchaseService());
        services.RegisterService(new FlyingTextService());
        services.RegisterService(new IssueReporter());
        services.RegisterService(new LocalNotificationService());
        services.RegisterService(new ImportantAutosave());
        services.RegisterService(new CloudMessageService());
        services.RegisterService(new ResetOnDisconnect());
        services.RegisterService(new Tutorial.UriInterpreter());
    }
}
