/*
 * Displays the crown count as preformatted text.
 */
using MVC;

namespace CrownsWidget
{
    public interface ICrownsWidgetViewPresenter : IBaseViewPresenter
    {
        void SetCrowns( string text );
    }
}
