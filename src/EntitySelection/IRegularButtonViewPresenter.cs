/*
 * Button for one regular. It reports selection clicks, shows its selected state, and sets a
 * portrait sprite and a name.
 */
using MVC;
using UniRx;
using UnityEngine;

namespace EntitySelection
{
    public interface IRegularButtonViewPresenter : IBaseViewPresenter
    {
        IObservable<Unit> OnSelected();
        void SetSelected( bool selected );
        void SetPortrait( Sprite sprite );
        void SetName( string text );
    }
}
