/*
 * Ascension window view. Setters show the current and next level, stamina and maximum regulars,
 * plus the cost, a hint and whether the ascend button may be clicked.
 */
using MVC;
using UniRx;

namespace AscensionWidget 
{
    public interface IAscensionWidgetViewPresenter : IBaseWindowViewPresenter
    {
        IObservable<Unit> OnAscendButtonClicked();
        void Open( bool shouldOpen );
        void SetLevel( string levelNow, string levelNext );
        /// <summary>
        /// Unlike the other setters, which take strings, stamina is passed as Stamina values.
        /// </summary>
        void SetStamina( Stamina staminaNow, Stamina staminaNext );
        void SetCost( string cost, bool allowedToClick );
        void SetMaxRegulars( string now, string next );
        void SetHint( string hint );
    }
}
