/*
 * Exposes the layout numbers a virtualizer needs: the start margin, spacing, viewport size, item
 * size and item count. It also provides a scroll stream and activation by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace ScrollViewVirtualization
{
    public interface IScrollRectViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<float> OnScroll { get; }

        float StartMargin { get; }
        float Spacing { get; }
        float ViewportSize { get; }
        float ItemSize { get; }
        int ItemCount { get; }

        void ActivateAt(int index, bool activate);
    }
}
