/*
 * Cleanliness widget view. It sets visibility, cleanliness as a float, supplies as an int and
 * recharge time as text, toggles the timer description, and streams clean-button clicks.
 */
using MVC;
using UniRx;

namespace RenneTro
{
    public interface IRenneTroWidgetViewPresenter : IBaseViewPresenter
    {
        void SetVisible( bool visible );

        void SetCleanliness( float cleanliness );

        void SetCleaningSupplies( int supplies );

        void SetCleaningSuppliesTime( string time );

        void ShowTimerDescription( bool shouldShow );

        IObservable<Unit> OnCleanGymButtonClicked();
    }
}
