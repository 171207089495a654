/*
 * View contract for a section tab: a click stream and a focus toggle.
 */
using System;
using UniRx;

namespace Sections
{
    public interface ISectionViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<UniRx.Unit> OnSectionButtonClicked();
        void FocusSection(bool shouldActivate);
    }
}
