/*
 * Gym profile window. It sets the gym name, toggles name editing through a click observable and
 * reads the edited name back. It shows the consumable description and icon, and text for
 * customers, regulars, medals, equipment, furniture and decorations. It also sets a rush-hour flag
 * and returns statistics lines by index.
 */
using MVC;
using UniRx;
using UnityEngine;

namespace GymPage
{
    public interface IGymPageWidgetViewPresenter : IBaseWindowViewPresenter
    {
        void OpenClose( bool open );
        void SetGymName( string name );
        IObservable<Unit> OnGymNameEditButtonClicked();
        void SetGymNameEditinigVisible( bool visible );
        /// <summary>
        /// Returns the name as it currently stands in the view; it is the counterpart of
        /// SetGymName.
        /// </summary>
        string GetGymName();
        void SetConsumableDescription( string description );
		void SetConsumableIcon( Sprite icon );
        void SetMaxCustomers( string text );
        void SetRegulars( string text );
        void SetMedals( string text );
        void SetEquipment( string text );
        void SetFurnitre( string text );
        void SetDecorations( string text );
		void SetIsRushHourEnabled( bool rushHour );

		IAdvanceStatisticsViewPresenter GetAdvStatsViewPresenterAt( int index );
    }
}
