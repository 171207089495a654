/*
 * Headhunter window. It streams clicks that close the active item, returns item views by index,
 * opens and closes the main window, and streams scroll values as floats.
 */
using MVC;
using UniRx;

namespace HeadhunterWidget
{
    public interface IHeadhunterViewPresenter : IBaseWindowViewPresenter
    {
        IObservable<Unit> CloseActiveItemButtonClicked { get; }
        IStaffItemViewPresenter GetItemAt( int index );
        void OpenMainWindow();
        void CloseMainWindow();
        IObservable<float> OnScroll { get; }
    }
}
