/*
 * Adds closing to window view presenters: the close button and the background button feed one
 * merged click stream.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MVC
{
    public class BaseWindowViewPresenter : BaseViewPresenter
    {
        [SerializeField] private Button CloseButton;

        [SerializeField] private Button BackgroundCloseButton;

        public IObservable<Unit> OnCloseButtonClicked()
        {
            return Observable.Merge(CloseButton.OnClickAsObservable(), BackgroundCloseButton.OnClickAsObservable());
        }
    }
}
