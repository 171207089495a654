/*
 * Base for the minigame controllers, holding the shared score, attempts counter and end-of-game
 * flow. A subclass calls this StartMinigame to show the competition's previous result and adds to
 * _score while playing. When it finishes, it calls SendResults, which turns the score into a final
 * result and shows it in a dialog, and then OnMinigameEnd, which hides the object and notifies the
 * minigames service.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minigames
{
    /// <summary>
    /// Interface to all MinigameControllers: MinigameStrength, MinigameSpeed, MinigameBeauty
    /// </summary>
    public class Minigame : MonoBehaviour, IMinigameController
    { 
        [SerializeField]
        protected Text PointsPopUp;
        [SerializeField]
        private Text PreviousScore;
        [SerializeField]
        protected Text HintText;
        
        /// <summary>
        /// The current popup tween, kept so that the next popup can kill it.
        /// </summary>
        private Tweener _pointsAnimation;

        protected Competition _currentCompetition;
         
        protected int _score;
        /// <summary>
        /// Reactive so that subclasses can subscribe their UI to the attempts count.
        /// </summary>
        protected ReactiveProperty<int> _attemptsLeft = new ReactiveProperty<int>();
        
        public virtual void StartMinigame(Competition competition)
        {
            PreviousScore.text = competition.Result.ToString();
        }
        
        protected void SetHint(MinigameSettings settings)
        {
            HintText.text = settings.Hint.ToUpper();
        }

        /// <summary>
        /// Zero or positive values get a plus sign, so 30 shows "+30 points", 0 shows "+0 points"
        /// and -5 shows "-5 points". The text rises 35 units from the given position over two
        /// seconds and then hides.
        /// </summary>
        protected void MakePointPopUp(int points, Vector2 position)
        {
            string pointsText = points >= 0 ? "+" + points + " points" : points + " points";
            PointsPopUp.text = pointsText;
            PointsPopUp.gameObject.SetActive(true);
            PointsPopUp.rectTransform.anchoredPosition = position;
            
            // Without this, the earlier tween's OnComplete would hide the new popup partway
            // through its rise.
            _pointsAnimation.Kill();
            var anim = PointsPopUp.rectTransform.DOAnchorPosY(35, 2f).SetRelative()
                .SetEase(Ease.OutCirc).SetUpdate(true)
                .OnComplete(() =>
                {
                    PointsPopUp.gameObject.SetActive(false);
                });
            _pointsAnimation = anim;
        }

        protected void HidePointsPopup()
        {
            PointsPopUp.gameObject.SetActive(false);
        }
        
        protected void OnMinigameEnd()
        {
            gameObject.SetActive(false);
            ServiceLocator.Instance.GetService<IMinigamesService>().OnMinigameEnd();
        }

        /// <summary>
        /// contents is a format string whose {0} receives the final result that the competitions
        /// service computes from _score and logs for _currentCompetition.
        /// </summary>
        protected void SendResults(string title, string contents)
        {
            int finalResult = ServiceLocator.Instance.GetService<ICompetitionsService>().CalculateResultAndAddHistoryLog(_currentCompetition, _score);
            var dialog = ServiceLocator.Instance.GetService<DialogBox.IDialogBoxController>();

            string result = string.Format(contents, finalResult);
            
            dialog.ShowMessageBox(title, result);
        }

        public virtual InputReceiverSettings GetInputModules()
        {
            return new InputReceiverSettings();
        }
    }
}
