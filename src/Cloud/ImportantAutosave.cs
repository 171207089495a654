/*
 * Watches the player's level and sends an important cloud save on qualifying level changes;
 * Destroy disposes the subscription.
 */
using UniRx;
using UnityEngine;

namespace Cloud
{
    public class ImportantAutosave : IImportantAutosave
    {
        private readonly CompositeDisposable _disposables = new CompositeDisposable(); 

        public ImportantAutosave()
        {
        }

        /// <summary>
        /// From the level set in the build settings on, every level-up is saved to the cloud as an
        /// important save.
        /// </summary>
        public void Init()
        {
            var buildSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<BuildSettings>();
            var cloudService = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();

            // Skip(1) drops the first emitted level, so only later changes count. With a threshold
            // of 5, reaching level 5 or 6 saves, while reaching level 4 does not.
            Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>().Level
                .Skip(1)
                .Where(level => level >= buildSettings.ImportantAutosaveAfterLevel)
                .Subscribe(level =>
                {
                    Debug.Log("#SaveGame# Important autosave at level " + level);
                    // Take(1) with an empty Subscribe starts the save and ignores its result.
                    cloudService.PersistToServer(true).Take(1).Subscribe();
                })
                .AddTo(_disposables);
        }

        public void Destroy()
        {
            _disposables.Dispose();
        }
    }
}
