/*
 * Each time the view reports a scroll, only the list items near the visible region are activated
 * and all others are deactivated.
 */
using UniRx;

namespace ScrollViewVirtualization
{
    public class ScrollViewVirtualizationController
    {
        public ScrollViewVirtualizationController(IScrollRectViewPresenter viewPresenter)
        {
            viewPresenter.OnScroll.Subscribe(scrollAmount =>
            {
                // The offset is negated so that scrolling forward gives a growing positive
                // distance.
                scrollAmount = -scrollAmount;

                float adjustedStart = scrollAmount - viewPresenter.StartMargin;
                float totalItemSize = viewPresenter.ItemSize + viewPresenter.Spacing;
                int firstVisibleItemIndex = (int) (adjustedStart / totalItemSize);

                float adjustedEnd = adjustedStart + viewPresenter.ViewportSize;
                int lastVisibleItemIndex = (int) (adjustedEnd / totalItemSize);

                for (int i = 0; i < viewPresenter.ItemCount; i++)
                {
                    // One extra item stays active on each side. With item size 90, spacing 10,
                    // margin 0, viewport 300 and offset 250, the visible items are 2 to 5, so
                    // indexes 1 through 6 are active.
                    bool shouldActivate = i >= firstVisibleItemIndex - 1 && i <= lastVisibleItemIndex + 1;
                    viewPresenter.ActivateAt(i, shouldActivate);
                }
            }).AddTo(viewPresenter);
        }
    }
}
