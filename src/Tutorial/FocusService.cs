/*
 * Drives tutorial focusing. It dims the screen through a material on a quad, leaves a rectangular
 * opening over one target named by a URI, pauses game time, and places an arrow, text or drag hint
 * through the focus widget. FocusObject resolves the URI with the URI interpreter and disables
 * buttons and scroll rects. It then reaches FocusOnly either after the camera tracking service
 * moves to the target, or through a coroutine that opens and scrolls windows with 0.4-second
 * waits. Unfocus reverses the locks and the pause. Next-button quest checks are registered by GUID
 * and released by OnNextClicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using EntitySelection;
using MEC;
using ShopWidget;
using TournamentWindow;

namespace Tutorial
{
    public class FocusService : MonoBehaviour, IFocusService, IService
    {
        /// <summary>
        /// The quad's renderer material draws the dimming overlay; its _Pos bounds give the
        /// uncovered rectangle.
        /// </summary>
        [SerializeField]
        private GameObject Quad;

        [SerializeField] 
        private GameObject DefaultFocusObject;

        [SerializeField] 
        private FocusWidgetInstaller FocusWidgetInstaller;

        private ICameraTrackingService _tracking;
        private ITimeController _timeController;
        private IWindowService _windowService;
        private FocuserSettings _settings;
        private IUriInterpreter _uriInterpreter;
        private GameObject _focusTarget;
        private string _focusUri;
        private bool _enableTargetButton;
        private Vector2 _cameraFocusPosition;
        private Vector3 _focus3dObjectTextPosition;
        
        /// <summary>
        /// Maps each registered quest-check property to the GUID of the focus step it waits for;
        /// several properties may share one GUID.
        /// </summary>
        private Dictionary<ReactiveProperty<bool>, string> _nextButtonQuestChecks;
        private string _currentQuestCheckGUID;

        //last state
        private string _lastText;
        private StorytellerType _lastStoryTeller;
        
        private Camera _mainCam;
        private Camera _grayoutCam;
        private Material _material;
        /// <summary>
        /// This is set in Awake when the shader level is 30 or lower; FocusOnly then leaves the
        /// grayout camera off.
        /// </summary>
        private bool _badShaderLevel;

        /// <summary>
        /// Gap in reference pixels between a world target's box and its arrow. It is scaled by
        /// UIPositioner.WidthFactor where used and is also passed to FocusDetails.
        /// </summary>
        private const int ARROW_FOCUS_OFFSET = 80;

        /// <summary>
        /// The screen size is read once in Start, and every later position is derived from these
        /// values.
        /// </summary>
        private int SCREEN_WIDTH;
        private int SCREEN_HEIGHT;

        private FocusDetails _focusDetails;
        private IFocusWidgetController FocusWidget;
        
        /// <summary>
        /// One-shot world position: when set, the next FocusOnly hides the arrow, plays a drag
        /// animation toward this position and clears it.
        /// </summary>
        public Vector3? TutorialTargetPosition { get; set;}
        
        /// <summary>
        /// Set on each FocusObject call and cleared by Unfocus.
        /// </summary>
        public bool OnlyPickableEventAllowed { get; private set; }
        
        
        private void Awake()
        {
            Singleton<ServiceLocator>.Instance.RegisterService(this);
            _mainCam = Camera.main;
            _focusTarget = null;
            _nextButtonQuestChecks = new Dictionary<ReactiveProperty<bool>, string>();
            _enableTargetButton = true;
            // The grayout camera is the Camera on this same object; FocusOnly enables it and
            // Unfocus disables it.
            _grayoutCam = GetComponent<Camera>();
            _badShaderLevel = SystemInfo.graphicsShaderLevel <= 30;
        }

        private void Start()
        {
            var serviceLocator = Singleton<ServiceLocator>.Instance;
            _tracking = serviceLocator.GetService<ICameraTrackingService>();
            _uriInterpreter = serviceLocator.GetService<IUriInterpreter>();
            _timeController = serviceLocator.GetService<ITimeController>();
            _windowService = serviceLocator.GetService<IWindowService>();
            _settings = serviceLocator.GetService<ISettingsService>().Load<FocuserSettings>();

            SCREEN_WIDTH = Screen.width;
            SCREEN_HEIGHT = Screen.height;

            _focusDetails = new FocusDetails(SCREEN_WIDTH, SCREEN_HEIGHT, ARROW_FOCUS_OFFSET);
            
            // Example: 0.5 and 0.4 on a 1080×1920 screen give (540, 768). FocusAndMoveCamera
            // brings world targets to this screen point.
            _cameraFocusPosition = new Vector2(_settings.ScreenPosPercentOfWidth * SCREEN_WIDTH,
                _settings.ScreenPosPercentOfHeight * SCREEN_HEIGHT);
            // Renderer.material returns a per-renderer copy, so the bounds set later affect only
            // this quad.
            _material = Quad.GetComponent<Renderer>().material;
            Quad.GetComponent<Renderer>().material = _material;
            _material.SetFloat("_Transparency", _settings.Transparency);
            // Integer division: a 1080-pixel-wide screen gives -180, which is the text position
            // used for world targets.
            _focus3dObjectTextPosition = new Vector3(-SCREEN_WIDTH / 6, 0);
            _uriInterpreter.SetDefaultObject(DefaultFocusObject);
            FocusWidget = FocusWidgetInstaller.GetController();
        }

        /// <summary>
        /// Focus on a given UI element from a given URI 
        /// </summary>
        /// <param name="uri">The original URI</param>
        /// <param name="text">Text to appear near the specified target. Translate before calling</param>
        /// <param name="nextButtonCheckGUID">GUID of the next button quest Check. Stop the focus to perform actions and call OnNextClicked() to continue</param>
        /// <param name="enableTargetButton">Should the button on the focused element (if any) be enabled</param>
        /// <param name="changeOpenWindow">Should the open window by switched according to the URI</param>
        /// <param name="storyteller">If other than StorytellerType.None, show the relevant storyteller with this text</param>
        /// <param name="onlyPickable">True to make the clicking system skip the clickables that didn't click because they are covered</param>
        public void FocusObject(string uri, string text = "", string nextButtonCheckGUID = "", bool enableTargetButton = true, 
            bool changeOpenWindow = true, StorytellerType storyteller = StorytellerType.None, bool onlyPickable = false)
        {
            // Refocusing while a target is active first releases the pause; FocusOnly pauses again
            // once the new target is placed.
            if (_focusTarget != null)
            {
                _timeController.Pause(false);
            }

            _enableTargetButton = enableTargetButton;
            _lastText = text;
            _lastStoryTeller = storyteller;
            _currentQuestCheckGUID = nextButtonCheckGUID;

            // The interpreter parses the lowercased URI; the original string is kept only for the
            // error message.
            _focusUri = uri.ToLower();
            OnlyPickableEventAllowed = onlyPickable;
            // The whole screen stays covered while the target is resolved; the opening is cut only
            // in FocusOnly.
            DarkenFullScreen();
            FocusWidget.Clear();
            _uriInterpreter.SetUpDataFromUri(_focusUri);
            _uriInterpreter.DisableAllButtons();
            _uriInterpreter.EnableAllScrollRects(false);
            // With ExtraData -1 the object is looked up at once and the camera is moved to it. Any
            // other value takes the delayed path, which opens and scrolls windows before the
            // lookup.
            if (_uriInterpreter.TargetData.ExtraData == -1)
            {
                _focusTarget = _uriInterpreter.GetObjectFromRequestedUri();
                if (_focusTarget == null)
                {
                    Debug.LogError("Path does not exist: " + uri);
                    return;
                }

                if (changeOpenWindow)
                {
                    _windowService.OpenWindowAndCloseAllOthers(_uriInterpreter.TargetData.WindowType);
                }

                FocusAndMoveCamera(_focusTarget);
            }
            else
            {
                Timing.RunCoroutine(FocusWithDelay(changeOpenWindow));
            }
        }



        /// <summary>
        /// Returns null when nothing is focused. When the target's button is kept disabled, it
        /// returns this service's own object instead, so callers that compare the focus target with
        /// their own object refuse input.
        /// </summary>
        public GameObject GetFocusTarget()
        {
            return !_enableTargetButton ? gameObject : _focusTarget;
        }

        /// <summary>
        /// Undoes FocusObject and FocusOnly: it hides the widget, unpauses time, stops camera
        /// tracking, turns off the grayout camera and restores buttons and scroll rects. Registered
        /// quest checks are kept.
        /// </summary>
        public void Unfocus()
        {
            FocusWidget.ShowWidget(false);
            FocusWidget.Clear();
            _timeController.Pause(false);
            _tracking.StopTracking();
            _focusTarget = null;
            OnlyPickableEventAllowed = false;
            _enableTargetButton = true;
            _grayoutCam.enabled = false;
            _uriInterpreter.RestoreAllButtons();
            _uriInterpreter.EnableAllScrollRects(true);
        }

        public void RegisterQuestCheck(string nextGUID, ReactiveProperty<bool> questCheck)
        {
            // Dictionary.Add throws if the same property is registered twice.
            _nextButtonQuestChecks.Add(questCheck, nextGUID);
        }

        public void OnNextClicked()
        {
            // Both error logs are diagnostics only; the method continues either way.
            if (_nextButtonQuestChecks.Count == 0)
            {
                Debug.LogError(
                    "You have enabled the 'Next' button without a quest check to stop/conitnue focusing after the button was clicked");
            }

            if (_currentQuestCheckGUID == string.Empty)
            {
                Debug.LogError("You have added a next button check without a focus action with a questCheck GUID");
            }
            
            
            var currentCheckGUID = _currentQuestCheckGUID;
            // The GUID is cleared before any check is set to true, so this step no longer counts
            // as having a pending next button.
            _currentQuestCheckGUID = string.Empty;
            
            // Matches are collected first and removed after the loop, because removing from a
            // Dictionary while enumerating it throws.
            var toRemove = new List<ReactiveProperty<bool>>();
            foreach (var nextButtonQuestCheck in _nextButtonQuestChecks)
            {
                if (nextButtonQuestCheck.Value == currentCheckGUID)
                {
                    // Every property registered under this GUID is set true and then dropped, so
                    // each one is released once.
                    nextButtonQuestCheck.Key.Value = true;
                    toRemove.Add(nextButtonQuestCheck.Key);
                }
            }

            foreach (var reactiveProperty in toRemove)
            {
                _nextButtonQuestChecks.Remove(reactiveProperty);
            }
        }


        #region HelperFunctions

        /// <summary>
        /// MEC coroutine for URIs with extra data. It opens the window when asked and waits 0.4 s,
        /// then looks up the target. When an item index is given it scrolls or selects the item and
        /// waits another 0.4 s. Finally it focuses without moving the camera.
        /// </summary>
        private IEnumerator<float> FocusWithDelay(bool changeOpenWindow)
        {
            if (changeOpenWindow)
            {
                OpenUIWindow(_uriInterpreter.TargetData);
                // The button and scroll locks are applied again after the window change.
                _uriInterpreter.DisableAllButtons();
                _uriInterpreter.EnableAllScrollRects(false);
                yield return Timing.WaitForSeconds(0.4f);
            }

            _focusTarget = _uriInterpreter.GetObjectFromRequestedUri();
            // A missing target stops the coroutine, leaving the screen darkened as FocusObject set
            // it.
            if (_focusTarget == null)
            {
                Debug.LogError("An item in the URI is misspelled or does not exist");
                yield break;
            }
            
            if (_uriInterpreter.TargetData.ItemIndex != -1)
            {
                ScrollToUIItem(_uriInterpreter.TargetData);
                _uriInterpreter.DisableAllButtons();
                _uriInterpreter.EnableAllScrollRects(false);
                yield return Timing.WaitForSeconds(0.4f);
            }

            FocusOnly(_focusTarget);
        }

        private void FocusAndMoveCamera(GameObject target)
        {
            // Placing the overlay and widget is deferred to the execute callback, which the
            // tracking service receives together with the target's world position.
            var focus = new CameraTrackingService.FocusDetails()
            {
                shouldZoomOut = true,
                screenPos = _cameraFocusPosition,
                execute = () =>
                {
                    FocusOnly(target);
                }
            };
            _tracking.FocusOn(target.transform.position, focus);
        }

        private void FocusOnly(GameObject target)
        {
            _timeController.Pause(true);
            _grayoutCam.enabled = !_badShaderLevel;
            Vector3 screenPos;
            Vector2 offset = Vector2.zero;
            // This default is kept only for a world target without an IFocuser, giving a 100×100
            // opening around its screen position.
            var border = new Vector2(50f, 50f);
            
            if (_enableTargetButton)
            {
                _uriInterpreter.EnableTargetButton(target.GetComponent<UnityEngine.UI.Button>());
            }

            // UI-layer targets are measured from their RectTransform; other objects are measured
            // from their world position and IFocuser.
            if (target.layer == LayerMask.NameToLayer("UI"))
            {
                var focusRectInfo = UIPositioner.GetRectTransformPositionAndSize(target.GetComponent<RectTransform>());
                // Half-extents: the rect size plus the configured margin, scaled by HeightFactor
                // on both axes, then halved.
                border = (focusRectInfo.Size + _settings.BorderForUIElements) * UIPositioner.HeightFactor / 2;
                screenPos = focusRectInfo.ScreenPos;
                var arrowTransforms =
                    _focusDetails.CalculateArrowPosAndDirection(screenPos, border);

                // arrowTransforms serves as the position, and its z is reused as the arrow's
                // rotation around Z.
                FocusWidget.SetArrowPositionAndDirection(arrowTransforms, // expect x, z
                    new Vector3(0, 0, arrowTransforms.z));
                FocusWidget.SetOurTextPosition(_focusDetails.CalculateTextPosition(screenPos));
            }
            else
            {
                var focuser = target.GetComponent<IFocuser>();
                if (focuser == null)
                {
                    Debug.LogWarning("Focuser component not added to " + target.name);
                }
                else
                {
                    // Focuser sizes are full widths and heights; halving gives half-extents, and
                    // sizes and offsets are scaled to screen pixels.
                    border = new Vector2(focuser.FocusWidth / 2f * UIPositioner.WidthFactor,
                        focuser.FocusHeight / 2f * UIPositioner.HeightFactor);
                    offset = new Vector2(focuser.OffsetX * UIPositioner.WidthFactor,
                        focuser.OffsetY * UIPositioner.HeightFactor);
                }

                screenPos = _mainCam.WorldToScreenPoint(target.transform.position);
                // Places the arrow to the left of the box. Example: screenPos (500, 300), border.x
                // 100, zero offset and WidthFactor 1 give a pointer at (320, 300).
                var pointerPosition = screenPos -
                                      new Vector3(border.x + offset.x + ARROW_FOCUS_OFFSET * UIPositioner.WidthFactor, -offset.y, 0);
                FocusWidget.SetArrowPositionAndDirection(_focusDetails.ScreenPointToUIPoint(pointerPosition), Vector3.zero);
                FocusWidget.SetOurTextPosition(_focus3dObjectTextPosition);
            }

            
            var shouldShowArrow = !TutorialTargetPosition.HasValue;
            FocusWidget.ShowArrow(shouldShowArrow);
            if (!shouldShowArrow)
            {
                var worldPosition = TutorialTargetPosition.Value;
                var target1 = _focusDetails.ScreenPointToUIPoint(_mainCam.WorldToScreenPoint(worldPosition));
                var source1 = _focusDetails.ScreenPointToUIPoint(screenPos);
                FocusWidget.PlayDragAnimation(source1, target1);
                // Cleared here so only this focus plays the drag animation.
                TutorialTargetPosition = null;
            }
            
            // The first argument is true when this step has no next-button GUID.
            FocusWidget.SetText(_currentQuestCheckGUID == string.Empty, _lastText, _lastStoryTeller);
            FocusWidget.ShowWidget(true);

            // The opening spans screenPos + offset ± border. For screenPos (400, 300), border (50,
            // 50) and no offset it covers x 350–450 and y 250–350.
            _material.SetFloat("_PosXmin", screenPos.x + offset.x - border.x);
            _material.SetFloat("_PosXmax", screenPos.x + offset.x + border.x);
            _material.SetFloat("_PosYmin", screenPos.y + offset.y - border.y);
            _material.SetFloat("_PosYmax", screenPos.y + offset.y + border.y);
        }

        /// <summary>
        /// Opens the window that the URI names. Shop goes through the item path, RegularSelect
        /// selects the first regular customer, and EntitySelect only logs an error. Unlisted types
        /// do nothing.
        /// </summary>
        private void OpenUIWindow(FocusData focusData)
        {
            switch (focusData.WindowType)
            {
                case WindowType.None:
                case WindowType.Tournament:
                case WindowType.Headhunter:
                case WindowType.RegularShop:
                case WindowType.RegularSelectButton:
                case WindowType.Settings:
                case WindowType.GemShop:
                    _windowService.OpenWindowAndCloseAllOthers(focusData.WindowType);
                    break;
                case WindowType.Shop:
                    OpenAndScrollShopItem(focusData);
                    break;
                case WindowType.RegularSelect:
                    OpenRegularSelect();
                    break;
                case WindowType.EntitySelect:
                    Debug.LogError("Not requested to be implemented");
                    break;
            }
        }

        /// <summary>
        /// Only Shop, Tournament and Headhunter items are scrolled or selected; for other types
        /// FocusWithDelay still waits before focusing.
        /// </summary>
        private void ScrollToUIItem(FocusData focusData)
        {
            switch (focusData.WindowType)
            {
                case WindowType.Shop:
                    OpenAndScrollShopItem(focusData);
                    break;
                case WindowType.Tournament:
                    ScrollTournamentItem(focusData);
                    break;
                case WindowType.Headhunter:
                    OpenAndSelectHeadhunterItem(focusData);
                    break;
            }
        }

        private void DarkenFullScreen()
        {
            // All four bounds are equal and off screen, which leaves an empty opening until
            // FocusOnly writes the target's bounds.
            _material.SetFloat("_PosXmin", -10f);
            _material.SetFloat("_PosXmax", -10f);
            _material.SetFloat("_PosYmin", -10f);
            _material.SetFloat("_PosYmax", -10f);
        }

        private void OpenRegularSelect()
        {
            var entityService = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionService>();
            var visitService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
            entityService.SelectedRegularCustomer = visitService.RegularCustomers[0];
        }

        private void OpenAndScrollShopItem(FocusData focusData)
        {
            // ItemIndex -1 opens the shop without closing other windows. Otherwise ExtraData is
            // read as the ShopSection to open at that item.
            if (focusData.ItemIndex == -1)
            {
                Singleton<ServiceLocator>.Instance.GetService<IWindowService>()
                    .OpenSpecificWindow(WindowType.Shop);
                return;
            }
            
            Singleton<ServiceLocator>.Instance.GetService<IShopController>()
                .OpenShopAt((ShopSection) focusData.ExtraData, focusData.ItemIndex);
        }

        private void OpenAndSelectHeadhunterItem(FocusData focusData)
        {
            // Only ExtraData 1 selects an item option; any other value does nothing.
            const int selectGooseIndex = 1;
            if (focusData.ExtraData != selectGooseIndex)
            {
                return;
            }

            Singleton<ServiceLocator>.Instance.GetService<HeadhunterWidget.IHeadHunterController>()
                .OpenHeadhunterItemOptionAt(focusData.ItemIndex);
        }

        private void ScrollTournamentItem(FocusData focusData)
        {
            // ExtraData 1 opens the competition at ItemIndex, and 2 opens the tournament window
            // alone. Any other value does nothing.
            if (focusData.ExtraData == 1) //  Competition
            {
                Singleton<ServiceLocator>.Instance.GetService<TournamentWindowController>()
                    .OpenAtCompetition(focusData.ItemIndex);
            }
            else if (focusData.ExtraData == 2) // Guild
            {
                _windowService.OpenWindowAndCloseAllOthers(WindowType.Tournament);
            }
        }

        #endregion
    }
}
