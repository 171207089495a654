/*
 * View for the stamina battery widget. It sets current stamina, the maximum and the tier, animates
 * between two integer values, stops that animation and toggles visibility.
 */
using MVC;

namespace BatteryWidget
{
    public interface IBatteryWidgetViewPresenter : IBaseViewPresenter
    {
        void SetStamina( int stamina );
        void SetMaxStamina( int maxStamina );
        void SetStaminaTier( StaminaType type );

        void AnimateFromTo( int from, int to );
        void StopAnimation();
        void SetVisible( bool isVisible );
    }
}
