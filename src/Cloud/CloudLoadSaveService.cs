/*
 * Owns the player's save data and one instance of each server request type, and handles saving.
 * The constructor builds the JSON settings and PlayerCloudData, then registers the requests;
 * TickUnscaled drives their timeouts. LocalPersist writes the save file directly, while
 * PersistToServer and the autosave coroutine write it on a worker thread before sending it to the
 * cloud. Every save path refuses data whose level is 1 or lower. Init starts the autosave and
 * Destroy stops it.
 */
using GameSparks.Core;
using MEC;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using WanzyeeStudio.Json;

namespace Cloud
{
    public class CloudLoadSaveService : ICloudLoadSaveService, ITickableUnscaled, IInitializable, IAppPause, IDestroyable
    {
        private PlayerCloudData _playerCloudData;
        private List<IRequest> _events;
        private JsonSerializerSettings _jsonSerializerSettings;
        private CoroutineHandle _autosaveCoroutine;
        private int _autosaveCounter;

        public string UserID { get { return GS.Instance.GSPlatform.UserId; } }

        public CloudLoadSaveService()
        {
            _events = new List<IRequest>();
            // Auto type names let polymorphic members round-trip, null members are left out, and
            // unknown JSON members are skipped on load.
            _jsonSerializerSettings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Include,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
            _jsonSerializerSettings.Converters.Add(new ColorConverter());
            InstantiateEvents();
        }

        public void Init()
        {
            RunAutosave();
        }

        /// <summary>
        /// The autosave belongs to this game: it ends with it (a login to another account starts
        /// a new one).
        /// </summary>
        public void Destroy()
        {
            Timing.KillCoroutines(_autosaveCoroutine);
        }

        public void OnAppPause(bool pauseStatus)
        {
            Debug.LogFormat("#SaveGame# OnApplicationPause pauseStatus {0}", pauseStatus);
            if (pauseStatus)
            {
                LocalPersist();
            }
        }

        public void TickUnscaled(float deltaTime)
        {
            // Feeds unscaled frame time to every registered request, so their timeouts keep
            // counting while game time is paused or scaled.
            for (int i = 0; i < _events.Count; i++)
            {
                _events[i].Tick(deltaTime);
            }
        }

        public PlayerCloudData GetPlayerData()
        {
            return _playerCloudData;
        }

        public T GetRequest<T>() where T : IRequest
        {
            var type = typeof(T);
            for (int i = 0; i < _events.Count; i++)
            {
                // Returns the first registered request whose type is T or derives from T, or null
                // when none matches. Registration order only matters when T is a base type that
                // several requests share.
                if (type.IsAssignableFrom(_events[i].GetType()))
                {
                    return (T)_events[i];
                }
            }

            return default(T);
        }

        public void LocalPersist()
        {
            // Any placement in progress is force-cancelled before the level check, so it is
            // cancelled even when no file is written.
            CancelPlace();

            if (_playerCloudData.SaveGame.Level.Value <= 1)
            {
                Debug.LogWarning("#SaveGame# Invalid save game data! Level below 2.");
                return;
            }

            _playerCloudData.SaveToFile();
        }

        public IObservable<Unit> PersistToServer(bool important = false)
        {
            // The running autosave is stopped so it cannot overlap this save. It is restarted,
            // with its counter reset, once the file write finishes and the cloud save starts.
            Timing.KillCoroutines(_autosaveCoroutine);

            if (_playerCloudData.SaveGame.Level.Value <= 1)
            {
                Debug.LogWarning("#SaveGame# Invalid save game data! Level below 2.");
                return Observable.ReturnUnit();
            }

            // The file write runs off the main thread. The cloud request is then issued back on
            // the main thread, and its observable is what the caller receives.
            return _playerCloudData.SaveToFileOnThread().ObserveOnMainThread().SelectMany(_ =>
            {
                var request = _playerCloudData.Save(important);
                RunAutosave();
                return request;
            });
        }

        private void InstantiateEvents()
        {
            var buildSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<BuildSettings>();
            _playerCloudData = new PlayerCloudData(this, _jsonSerializerSettings, buildSettings);

            AddRequest(new GetAccountDetailsRequest());
            AddRequest(new GetCompetitionsRequest());
            AddRequest(new GetServerTimeRequest());
            AddRequest(new DeviceAuthRequest());
            AddRequest(new UserPasswordAuthRequest());
            AddRequest(new UserRegRequest());
            AddRequest(new VersionCheckRequest());
            AddRequest(new CheckReportPullRequest());
            AddRequest(new GetNameDBRequest());
            AddRequest(new GetFeaturesRequest(buildSettings));
            AddRequest(new ForceFeaturesRequest());
            AddRequest(new GooglePlayBuyGoodsRequest());
        }

        private void AddRequest(IRequest e)
        {
            _events.Add(e);
        }

        private void RunAutosave()
        {
            _autosaveCoroutine = Timing.RunCoroutine(DoAutosave());
            // The counter restarts at zero, so the next cloud save waits for a full
            // CloudSaveEverySave count of local saves.
            _autosaveCounter = 0;
        }

        private IEnumerator<float> DoAutosave()
        {
            var timeController = Singleton<ServiceLocator>.Instance.GetService<ITimeController>();
            var buildSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<BuildSettings>();

            while (true)
            {
                // Paused time delays the autosave: after the interval ends, the coroutine keeps
                // waiting frame by frame until the time controller resumes.
                yield return Timing.WaitForSeconds(buildSettings.AutosaveEveryInSeconds);

                while (timeController.IsPaused)
                {
                    yield return Timing.WaitForOneFrame;
                }

                Debug.Log("#SaveGame# Autosave triggered");
                // The count is raised before the level check, so skipped autosaves still count
                // toward the cloud threshold.
                _autosaveCounter++;

                if (_playerCloudData.SaveGame.Level.Value <= 1)
                {
                    Debug.LogWarning("#SaveGame# Invalid save game data! Level below 2.");
                    continue;
                }

                _playerCloudData.SaveToFileOnThread().Take(1).Subscribe(_ =>
                {
                    // Every CloudSaveEverySave-th autosave also goes to the cloud. For example,
                    // with an interval of 60 seconds and a value of 5, a local save happens each
                    // minute and a cloud save about every fifth minute.
                    if (_autosaveCounter >= buildSettings.CloudSaveEverySave)
                    {
                        _autosaveCounter = 0;
                        _playerCloudData.Save().Take(1).Subscribe(__ =>
                        {
                            Debug.Log("#SaveGame# Autosaved to cloud");
                        });
                    }
                });
            }
        }

        private void CancelPlace()
        {
            IEntityPlacerService entityPlacer = Singleton<ServiceLocator>.Instance.GetService<IEntityPlacerService>();
            entityPlacer.ForceCancelPlacement();
        }
    }
}
