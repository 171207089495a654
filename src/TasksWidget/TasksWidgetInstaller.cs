/*
 * Delays controller creation by two frames with an MEC coroutine. It then runs the base install
 * and builds the controller from the scene's view presenter and a new repository.
 */
using MEC;
using MVC;
using System.Collections.Generic;
using UnityEngine;

namespace TasksWidget
{
    public class TasksWidgetInstaller : MVC.Installer<TasksWidgetController>
    {
        [SerializeField]
        private TasksWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            Timing.RunCoroutine(LateLateInit());
        }

        private IEnumerator<float> LateLateInit()
        {
            yield return Timing.WaitForOneFrame;
            yield return Timing.WaitForOneFrame;
            // The base install and controller creation run only after both frame waits, not when
            // Install is called.
            base.Install();
            _controller = new TasksWidgetController(ViewPresenter, new TasksWidgetRepository());
        }
    }
}
