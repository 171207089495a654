/*
 * Base entity panel that shows or hides itself and sets its name text.
 */
using MVC;
using UniRx;

namespace EntitySelection
{
    public interface IEntityViewPresenter : IBaseViewPresenter
    {
        void Show( bool show );
        void SetName( string text );
    }
}
