/*
 * Builds the gem-count controller from the view presenter assigned in the scene, then runs the
 * base installer's own install steps.
 */
using MVC;
using UnityEngine;

namespace CurrencyWidget {
  class HardCurrencyInstaller : Installer<HardCurrencyController> {

    [SerializeField] private CurrencyViewPresenter ViewPresenter;

    protected override void Install () {
      _controller = new HardCurrencyController (ViewPresenter);
      base.Install ();
    }

  }
}
