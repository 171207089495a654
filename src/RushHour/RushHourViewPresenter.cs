/*
 * Thin view for the rush hour widget. It exposes the rush button's clicks as an observable and
 * sets the base object's visibility, the timer and description texts, the charge count text and
 * the fill image amount, leaving all decisions to the controller.
 */
using MVC;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace RushHour
{
    public class RushHourViewPresenter : BaseViewPresenter, IRushHourViewPresenter
    {
        [SerializeField]
        private GameObject Base;

        [SerializeField]
        private Button RushButton;

        [SerializeField]
        private Text NumberOfCharges;

        [SerializeField]
        private Image FillImage;

        [SerializeField]
        private Text Timer;

        [SerializeField]
        private Text TimerDescription;

        public IObservable<Unit> OnRushButtonClicked()
        {
            return RushButton.OnClickAsObservable();
        }

        public void SetVisible(bool setVisible)
        {
            Base.SetActive(setVisible);
        }

        public void SetGenerationTimerText(string timerText)
        {
            Timer.text = timerText;
        }

        public void SetTimerDescriptionText(string descriptionText)
        {
            TimerDescription.text = descriptionText;
        }

        public void SetNumberOfCharges(string charges)
        {
            NumberOfCharges.text = charges;
        }

        public void SetBackgroundFill(float percent)
        {
            // Unity clamps fillAmount to the range 0 to 1, so callers pass a fraction rather than
            // a percentage.
            FillImage.fillAmount = percent;
        }
    }
}
