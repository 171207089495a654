/*
 * Keeps a receptionist at the reception staff spot, walking there, snapping into place and playing
 * the idle animation, then checking each second until the spot moves or exit is set.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace AI {
  public static class ReceptionistBehaviours {
    public static IEnumerator<float> GreetCustomers<Т>(IRunner<Т> runner) {
      var container = runner.Container;

      var physical = container.GetEntity<IPhysical>();
      var targetEntity = container.GetEntity<ReceptionTarget>();
      var animator = container.GetEntity<IAnimatorEntity>();
      var exitGym = container.GetEntity<ExitGymEntity>();

      // Fetched once; its position is re-read on every check, so moving this transform sends the
      // receptionist back around the loop.
      var target = targetEntity.Target;
      while (!exitGym.Exit) {
        animator.SetBool("Using", false);
        yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, target.position, 0.6f)));
        yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, target, 0.4f)));

        animator.SetBool("Using", true);
        animator.SetTrigger("ReceptionIdle");
        yield return runner.WaitFor(runner.Run(animator.WaitForState("PreMachine_Idle")));

        while (!targetEntity.HasTargetMoved(physical.Position, target.position) && !exitGym.Exit) {
          yield return Timing.WaitForSeconds(1f);
        }
      }
    }
  }
}
