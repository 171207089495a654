/*
 * View contract for the rush widget: button clicks, visibility, the timer and description texts,
 * the charge count as text, and a background fill.
 */
using UniRx;

namespace RushHour
{
    public interface IRushHourViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<Unit> OnRushButtonClicked();

        void SetVisible(bool setVisible);
        void SetGenerationTimerText(string timerText);
        void SetTimerDescriptionText(string descriptionText);
        void SetNumberOfCharges(string charges);
        void SetBackgroundFill(float percent);
    }
}
