/*
 * Registers itself as the minigames service and routes each competition to the minigame for its
 * stat. StartMinigame pauses time, switches input to the minigame camera and the controller's
 * input modules, sets the shared minigame window status open and starts the controller. The open
 * flag's subscription swaps the HUD and main camera for the minigame camera. OnMinigameEnd, which
 * Minigame calls, sets the flag closed and restores music, time and input.
 */
using System.Linq;
using UniRx;
using UnityEngine;

namespace Minigames
{
    /// <summary>
    /// Holds the references to CompetitionRoomCamera and MinigameCamera
    /// Starts Minigames and Handles the outside logic of them.
    /// </summary>
    public class MinigamesService : MonoBehaviour, IMinigamesService, IService
    {
        [Header("Minigame View Presenters")]
        [SerializeField]
        private MinigameBeauty MinigameBeauty;
        [SerializeField]
        private MinigameStrength MinigameStrength;
        [SerializeField]
        private MinigameSpeed MinigameSpeed;
        
        [Header("Cameras")]
        [SerializeField]
        private GameObject CompetitionRoomCamera;
        [SerializeField]
        private Camera MinigameCamera;
        [SerializeField]
        private Transform CompetitionRoomHolder;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject MaleModel;
        [SerializeField]
        private GameObject FemaleModel;
        
        /// <summary>
        /// The window service's status object for the minigame window, so changes are shared with
        /// it; it stays null until Start.
        /// </summary>
        private ReactiveProperty<bool> IsOpen { get; set; }

        /// <summary>
        /// Keyed by competition stat; all three entries share one room holder.
        /// </summary>
        private System.Collections.Generic.Dictionary<StatName, MinigameObject> _allMinigames;

        private ITimeController _timeController;
        private IInputReceiver _inputReceiver;
        private IVisitDirectorService _visitDirectorService;
        private GameObject _cameraHolder;

        /// <summary>
        /// Does nothing for a stat with no entry. The input modules are switched before the
        /// controller starts, and regularName is not read here.
        /// </summary>
        public void StartMinigame(string regularName, Competition competition)
        {
            var minigameType = competition.CompetitionStat;
            if (!_allMinigames.ContainsKey(minigameType))
                return;
        
            ServiceLocator.Instance.GetService<ISoundService>().PlayBgm("CompetitionTheme");

            _timeController.Pause(true);
            _inputReceiver.SwitchInputCamera(MinigameCamera);
            _inputReceiver.SwitchModules(_allMinigames[minigameType].MinigameController.GetInputModules());
            
            // Through the subscription, this runs MinigameSetup(true) to hide the HUD and main
            // camera holder.
            IsOpen.Value = true;
                
            _allMinigames[minigameType].MinigameController.StartMinigame(competition);
        }
        
        /// <summary>
        /// Undoes StartMinigame; setting IsOpen false brings back the HUD and main camera.
        /// </summary>
        public void OnMinigameEnd()
        {
            IsOpen.Value = false;
            
            ServiceLocator.Instance.GetService<ISoundService>().PlayBgm("MainTheme");
            _timeController.Pause(false);
            _inputReceiver.RestoreDefaults();
        }

        /// <summary>
        /// Registering in Awake lets other scene objects fetch this service from their Start.
        /// </summary>
        private void Awake()
        {
            ServiceLocator.Instance.RegisterService<IMinigamesService>(this);
        }

        private void Start()
        {
            _timeController = ServiceLocator.Instance.GetService<ITimeController>();
            _inputReceiver = ServiceLocator.Instance.GetService<IInputReceiver>();
            _visitDirectorService = ServiceLocator.Instance.GetService<IVisitDirectorService>();
            // Takes the parent of the main camera, so that camera needs a parent.
            _cameraHolder = Camera.main.transform.parent.gameObject;

            _allMinigames = new System.Collections.Generic.Dictionary<StatName, MinigameObject>
            {
                { StatName.Strength, new MinigameObject { MinigameController = MinigameStrength, RoomHolder = CompetitionRoomHolder } },
                { StatName.Speed, new MinigameObject { MinigameController = MinigameSpeed, RoomHolder = CompetitionRoomHolder } },
                { StatName.Beauty, new MinigameObject { MinigameController = MinigameBeauty, RoomHolder = CompetitionRoomHolder } }
            };

            DisableMinigameCameras();
            IsOpen = ServiceLocator.Instance.GetService<IWindowService>().GetWindowStatus(WindowType.Minigame);
            // The subscription runs MinigameSetup at once with the current status, then on every
            // change.
            IsOpen.Subscribe(OnOpenStateChanged).AddTo(this);
        }

        /// <summary>
        /// Creates an empty holder at the room's origin, turned 180 degrees about Y. It then spawns
        /// the named regular's model there and stores it as that minigame's RegularVisual.
        /// </summary>
        private void CreateRegularInCompetitionRoom(StatName statName, 
            string regularName, Transform roomHolder)
        {
            var holder = new GameObject().GetComponent<Transform>();
            holder.parent = roomHolder;
            holder.localPosition = Vector3.zero;
            holder.localEulerAngles = new Vector3(0, 180, 0);

            var regularData = _visitDirectorService.RegularCustomers.FirstOrDefault(r => r.Name == regularName);
            _allMinigames[statName].RegularVisual = SpawnRegular(regularData.CustomerSex, holder, regularData.State.CharacterVisualData);
        }
        
        private void DisableMinigameCameras()
        {
            MinigameCamera.gameObject.SetActive(false);
        }
        
        private void MinigameSetup(bool turnOn)
        {
            UIPositioner.HUDCanvas.gameObject.SetActive(!turnOn);
            _cameraHolder.SetActive(!turnOn);
            MinigameCamera.gameObject.SetActive(turnOn);
        }

        private GameObject SpawnRegular(CustomerSex customerSex, Transform parent, CharacterVisualData visualCustomization)
        {
            // Any sex other than Male gets FemaleModel.
            var model = customerSex == CustomerSex.Male ? MaleModel : FemaleModel;
            var go = Instantiate(model, parent);
            
            go.GetComponent<CharacterCustomization>().Customize(visualCustomization, customerSex);
            return go;
        }

        private void OnOpenStateChanged(bool open)
        {
            MinigameSetup(open);
        }
    }
}
