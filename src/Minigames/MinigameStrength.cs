/*
 * Runs a stop-the-pointer minigame: the pointer rises toward the top end, and each click stops it
 * and scores by the zone it is in. The pointer then drops back to the bottom end for the next try,
 * until the attempts run out. Update uses a shared timer to start each rise after a preparation
 * delay, and to send the results after a finishing delay. Each used attempt makes the pointer
 * faster. The remaining attempts are shown through a reactive property bound in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Minigames
{
    public class MinigameStrength : Minigame, IMinigameStrength
    {
        [SerializeField] private Text TopText = null;
        [SerializeField] private RectTransform Pointer = null;
        [SerializeField] private GameObject StartGameButton = null;
        /// <summary>
        /// Read into _keyPoints in this order, so indices 0 and 1 bound the green zone, 2 and 3 the
        /// yellow zone, 4 is the bottom end and 5 the top end.
        /// </summary>
        [Tooltip("BotCenter,TopCenter,BotMiddle,TopMiddle,BotEnd,TopEnd")] [SerializeField] private List<Transform> CheckPoints = null;

        private MinigameStrengthSettings _minigameSettings;
        private float _timer;
        private bool _waitAndPlay;
        private bool _waitAndEnd;
        private float[] _keyPoints;
        private bool _gameStarted;
        private Tween _pointerTween;
        private Vector3 _initPointerPosition;

        private void Start()
        {
            _minigameSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<MinigameStrengthSettings>();
            SetHint(_minigameSettings);
            // World-space y values, compared later with Pointer.position.y.
            _keyPoints = CheckPoints.Select(point => point.position.y).ToArray();
            _initPointerPosition = Pointer.localPosition;
            // Keeps the tries-left text in step with every change of _attemptsLeft.
            _attemptsLeft.Subscribe(SetTriesLeftText).AddTo(this);
            gameObject.SetActive(false);
            HidePointsPopup();
        }

        private void Update()
        {
            float deltaTime = Time.unscaledDeltaTime;

            if (_timer > 0)
            {
                _timer -= deltaTime;
            }

            if (_waitAndPlay && _timer <= 0)
            {
                _waitAndPlay = false;
                _pointerTween = AnimatePointerUp();
            }

            if (_waitAndEnd && _timer <= 0)
            {
                _waitAndEnd = false;
                SendResults(_minigameSettings.ResultsTitle, _minigameSettings.ResultsContents);
                OnMinigameEnd();
            }
        }

        public override void StartMinigame(Competition competition)
        {
            base.StartMinigame(competition);
            _currentCompetition = competition;
            gameObject.SetActive(true);
            // Resets attempts, score and pointer for a new round; drawing waits for the start
            // button.
            _attemptsLeft.Value = _minigameSettings.StopAttempts;
			_score = 0;
            Pointer.localPosition = _initPointerPosition;
            _waitAndPlay = false;
            _waitAndEnd = false;
            _gameStarted = false;
            DialogBox.IDialogBoxController dialogService = Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>();
            dialogService.ShowMessageBox(_minigameSettings.GameTitle, _minigameSettings.Instructions);
            StartGameButton.SetActive(true);
        }

        public override InputReceiverSettings GetInputModules()
        {
            return new InputReceiverSettings()
            {
                ClickableNonObjects = new List<IClickable>
                    {
                        new StrengthClickModule(this)
                    }
            };
        }

        public void OnStartButtonClicked()
        {
            _gameStarted = true;
            StartGameButton.SetActive(false);
            WaitAndPlay();
        }

        public void OnPointerClick()
        {
            // The attempt is used before the tween stops and the position is scored, so the speed
            // of the following downward move already counts this attempt.
            _attemptsLeft.Value--;
            _pointerTween.Pause();
            _pointerTween.Kill();
            Evaluate(Pointer.position.y);

            // With attempts left, the pointer drops and a new rise begins after the preparation
            // delay; on the last attempt it drops and then the finishing delay starts.
            if (_attemptsLeft.Value > 0)
            {
                Restart();
            }
            else
            {
                _pointerTween = null;
                AnimatePointerDown().OnComplete(() => WaitAndEnd());
            }
        }

        public bool HasGameStarted()
        {
            return _gameStarted;
        }

        /// <summary>
        /// Clicks count only while a rising tween exists; it is cleared during each drop and the
        /// preparation delay, but stays set after the rise finishes, so a pointer resting at the
        /// top can still be stopped.
        /// </summary>
        public bool CanPlayerClick()
        {
            return _pointerTween != null;
        }

        private void Restart()
        {
            _pointerTween = null;
            AnimatePointerDown().OnComplete(() => WaitAndPlay());
        }

        private void WaitAndPlay()
        {
            _timer = _minigameSettings.PreparationAnimationDuration;
            _waitAndPlay = true;
        }

        private Tween AnimatePointerUp()
        {
            // Speed grows by SpeedIncreasePerGame per used attempt, e.g. base 100, increase 0.5, 3
            // attempts: the first rise is 100, the second 150 and the third 200.
            float speed = _minigameSettings.InitPointerSpeed + _minigameSettings.InitPointerSpeed * _minigameSettings.SpeedIncreasePerGame * (_minigameSettings.StopAttempts - _attemptsLeft.Value);

            // SetSpeedBased makes speed units per second, and SetUpdate(true) runs the tween on
            // unscaled time; OutExpo makes the pointer fast at the start and slow near the top.
            return Pointer.DOMoveY(_keyPoints[5], speed).SetEase(Ease.OutExpo).SetSpeedBased().SetUpdate(true);
        }

        private Tween AnimatePointerDown()
        {
            float speed = _minigameSettings.InitPointerSpeed + _minigameSettings.InitPointerSpeed * _minigameSettings.SpeedIncreasePerGame * (_minigameSettings.StopAttempts - _attemptsLeft.Value);

            // The drop runs at six times the current speed, linearly, e.g. 900 after the first
            // click in the example above.
            return Pointer.DOMoveY(_keyPoints[4], speed * 6f).SetEase(Ease.Linear).SetSpeedBased().SetUpdate(true);
        }

        private void WaitAndEnd()
        {
            _timer = _minigameSettings.FinishUpAnimationDuration;
            _waitAndEnd = true;
			_gameStarted = false;
        }

        private void Evaluate(float yPos)
        {
            int pointsAdded = 0;

            // Bounds are strict and green is tested first, so a position inside both zones scores
            // green, and anything outside both, the bounds included, scores red.
            if (yPos > _keyPoints[0] && yPos < _keyPoints[1])
            {
                pointsAdded = _minigameSettings.PointsGreenZone;
            }
            else if (yPos > _keyPoints[2] && yPos < _keyPoints[3])
            {
                pointsAdded = _minigameSettings.PointsYellowZone;
            }
            else
            {
                pointsAdded = _minigameSettings.PointsRedZone;
            }

            _score += pointsAdded;
            // The popup keeps its own x and takes the pointer's anchored y, so it appears level
            // with where the pointer stopped.
            Vector2 localPosition = new Vector2(PointsPopUp.rectTransform.anchoredPosition.x, Pointer.anchoredPosition.y);

            MakePointPopUp(pointsAdded, localPosition);
        }

        private void SetTriesLeftText(int triesLeft)
        {
            // TriesLeft is used as a format string, with the remaining count as its first
            // argument.
            TopText.text = string.Format(_minigameSettings.TriesLeft, triesLeft);
        }
    }
}
