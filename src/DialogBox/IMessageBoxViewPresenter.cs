/*
 * Message box body view that sets its description text.
 */
using MVC;

namespace DialogBox
{
    public interface IMessageBoxViewPresenter : IBaseViewPresenter
    {
        void SetDescription( string text );
    }
}
