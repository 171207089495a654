/*
 * Adds a toggle button to the shared currency view and exposes its clicks as an observable; each
 * read of the property builds a new observable from the button.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace CurrencyWidget {

  public class HardCurrencyViewPresenter : CurrencyViewPresenter, IHardCurrencyViewPresenter {
    [SerializeField] Button ToggleButton;

    public IObservable<Unit> ToggleButtonClicked
    {
      get { return ToggleButton.OnClickAsObservable(); }
    }
  }
}
