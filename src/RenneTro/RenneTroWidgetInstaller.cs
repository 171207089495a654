/*
 * Runs the base install steps, then builds the cleanliness widget controller from the view
 * presenter assigned in the scene.
 */
using MVC;
using UnityEngine;

namespace RenneTro {
  public class RenneTroWidgetInstaller : Installer<RenneTroWidgetController> {

    [SerializeField] private RenneTroWidgetViewPresenter ViewPresenter;

    protected override void Install () {
      base.Install ();
      _controller = new RenneTroWidgetController (ViewPresenter);
    }

  }
}
