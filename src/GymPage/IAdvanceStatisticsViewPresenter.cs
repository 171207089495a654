/*
 * Single statistics line that sets its text.
 */
using MVC;

namespace GymPage
{
    public interface IAdvanceStatisticsViewPresenter : IBaseViewPresenter
    {
        void SetText( string text );
    }
}
