/*
 * Builds the gym page controller from the view presenter assigned in the scene, then runs the base
 * installer's steps.
 */
using MVC;
using UnityEngine;

namespace GymPage {
  public class GymPageWidgetInstaller : Installer<GymPageWidgetController> {

    [SerializeField] GymPageWidgetViewPresenter ViewPresenter;

    protected override void Install () {
      _controller = new GymPageWidgetController (ViewPresenter);
      base.Install ();
    }

  }
}
