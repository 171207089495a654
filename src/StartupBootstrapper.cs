/*
 * Registers the core services with the `ServiceLocator` singleton in `Awake`, so scene components
 * can fetch them in their own `Start`.
 */
using Cloud;
using UnityEngine;

public class StartupBootstrapper : MonoBehaviour
{
    private void Awake()
    {
        ServiceLocator serviceLoc = Singleton<ServiceLocator>.Instance;

        serviceLoc.RegisterService(new LogPersiterService());
        serviceLoc.RegisterService(new MVC.UnityService());
        serviceLoc.RegisterService(new SettingsService());

        CloudLoadSaveService gameSparksLoadSaveService = new CloudLoadSaveService();
        serviceLoc.RegisterService(gameSparksLoadSaveService);
        serviceLoc.RegisterService(new AnalyticsService());
        serviceLoc.RegisterService(new VersionUpgradeService());
    }


    private void Start()
    {
        // Analytics is initialised in `Start`, after the services registered in `Awake` exist.
        Singleton<ServiceLocator>.Instance.GetService<AnalyticsService>().InitGameAnalytics();
    }

}
