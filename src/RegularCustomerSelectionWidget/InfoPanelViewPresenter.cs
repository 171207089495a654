/*
 * Stats and status panel for the selected regular, with text and fill bars for strength, speed and
 * beauty, a strain panel, and an injury panel with a looping heartbeat on its icon. It also has
 * speed-up and retire buttons and a fixed array of task rows. Setters only write to their widgets.
 * The heartbeat tween is the one piece of state, started by SetInjury and stopped by HideInjury.
 */
using DG.Tweening;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularCustomerSelectionWidget
{
    public class InfoPanelViewPresenter :
        BaseViewPresenter,
        IInfoPanelViewPresenter
    {
        [SerializeField] private Text StrengthStat;
        [SerializeField] private Text StrengthXP;
        [SerializeField] private Image StrengthBar;
        [SerializeField] private Text SpeedStat;
        [SerializeField] private Text SpeedXP;
        [SerializeField] private Image SpeedBar;
        [SerializeField] private Text BeautyStat;
        [SerializeField] private Text BeautyXP;
        [SerializeField] private Image BeautyBar;
        [SerializeField] private GameObject StrainPanel;
        [SerializeField] private Image StrainBar;
        [SerializeField] private Text StrainText;
        [SerializeField] private GameObject InjuryPanel;
        [SerializeField] private Image InjuryIcon;
        [SerializeField] private Text InjuryLabel;
        [SerializeField] private Text InjuryNumber;
        [SerializeField] private Button SpeedupButton;
        [SerializeField] private Button RetireButton;
        [SerializeField] private PlayerTaskViewPresenter[] PlayerTaskViewPresenters;

        /// <summary>
        /// Holds the heartbeat tween, or null once HideInjury has run.
        /// </summary>
        private Tween _heartbeatAnim;

        public void SetBeauty(string text)
        {
            BeautyStat.text = text;
        }

        public void SetSpeed(string text)
        {
            SpeedStat.text = text;
        }

        public void SetStrength(string text)
        {
            StrengthStat.text = text;
        }

        /// <summary>
        /// barFill goes straight to Image.fillAmount, which clamps it to 0..1.
        /// </summary>
        public void SetStrengthProgress(int xp, float barFill)
        {
            StrengthXP.text = xp.ToString();
            StrengthBar.fillAmount = barFill;
        }

        public void SetSpeedProgress(int xp, float barFill)
        {
            SpeedXP.text = xp.ToString();
            SpeedBar.fillAmount = barFill;
        }

        public void SetBeautyProgress(int xp, float barFill)
        {
            BeautyXP.text = xp.ToString();
            BeautyBar.fillAmount = barFill;
        }

        public void ShowHideStrainPanel(bool show)
        {
            StrainPanel.SetActive(show);
        }

        public void SetStrainBar(float strain)
        {
            StrainBar.fillAmount = strain;
        }

        public void SetStrain(string strain)
        {
            StrainText.text = strain;
        }

        public void HideInjury()
        {
            if (_heartbeatAnim != null)
            {
                _heartbeatAnim.Kill();
            }

            // Nulling after Kill means the next SetInjury's guard sees no tween and starts a new
            // loop.
            _heartbeatAnim = null;

            InjuryPanel.SetActive(false);
        }

        /// <summary>
        /// Calling this on every refresh keeps a single loop, because AnimateHeartbeat leaves a
        /// running one in place.
        /// </summary>
        public void SetInjury(string text)
        {
            InjuryPanel.SetActive(true);
            AnimateHeartbeat();
            InjuryLabel.text = text;
        }

        public void SetInjuryTime(string text)
        {
            InjuryNumber.gameObject.SetActive(true);
            InjuryNumber.text = text;
        }

        public void SetSpeedUpButtonVisible(bool visible)
        {
            SpeedupButton.gameObject.SetActive(visible);
        }

        public IObservable<Unit> OnInjurySpeedUpButtonPressed()
        {
            return SpeedupButton.OnClickAsObservable();
        }

        public IObservable<Unit> OnRetireButtonClicked()
        {
            return RetireButton.OnClickAsObservable();
        }

        /// <summary>
        /// The index must be within the serialized array; otherwise IndexOutOfRangeException is
        /// thrown.
        /// </summary>
        public PlayerTaskViewPresenter GetPlayerTaskViewPresenterAt(int index)
        {
            return PlayerTaskViewPresenters[index];
        }

        private void AnimateHeartbeat()
        {
            // A live tween is left running so repeated SetInjury calls do not stack loops.
            if (_heartbeatAnim != null && _heartbeatAnim.IsActive())
            {
                return;
            }

            // One cycle scales the icon to 1.5 in 0.15 seconds, back to 1 in 0.15 seconds, then
            // waits 2 seconds, giving 2.3 seconds per beat. It loops forever (-1) on unscaled
            // time.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(InjuryIcon.transform.DOScale(Vector3.one * 1.5f, 0.15f));
            mySequence.Append(InjuryIcon.transform.DOScale(Vector3.one, 0.15f));
            mySequence.AppendInterval(2);
            mySequence.SetLoops(-1, LoopType.Restart);
            mySequence.SetUpdate(true);
            mySequence.Play();

            _heartbeatAnim = mySequence;
        }
    }
}
