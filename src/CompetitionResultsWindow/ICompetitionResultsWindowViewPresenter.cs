/*
 * Competition results window. It hands out a placement row view by index and opens and closes as
 * observables. It scrolls to an index with a DOTween TweenCallback, resets the scroll and uncurls
 * banners.
 */
using DG.Tweening;
using MVC;
using UniRx;

namespace CompetitionResultsWindow
{
    public interface ICompetitionResultsWindowViewPresenter : IBaseWindowViewPresenter
    {
        ICompetitionPlacementViewPresenter GetRegularCustomerViewAt( int index );
        IObservable<Unit> Open();
        IObservable<Unit> Close();
        void ScrollToIndex( int index, TweenCallback callback );
        void ResetScroll();
        void UncurlBanners();
    }
}
