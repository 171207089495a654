/*
 * Keeps a masseuse at the bed's staff entry: each frame it checks her position, walks back and
 * replays the idle animation when she is off the spot, and on exit plays the finish animation
 * before ending.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace AI {
  public static class MasseuseBehaviours {
    
    public static IEnumerator<float> MasseuseFlow<Т>(IRunner<Т> runner) {
      var container = runner.Container;

      var physical = container.GetEntity<IPhysical>();
      var targetEntity = container.GetEntity<MasseuseBedTarget>();
      var animator = container.GetEntity<IAnimatorEntity>();
      var exitGym = container.GetEntity<ExitGymEntity>();
      
      bool reachedPlace = false;
      
      while (!exitGym.Exit) {
        yield return Timing.WaitForOneFrame;
        // Frames with zero elapsed time are skipped, so nothing moves while time is stopped.
        if (Mathf.Approximately(runner.DeltaTime, 0f)) {
          continue;
        }
        
        // Target is re-read every frame, so a new MasseuseBed from the gym service is picked up.
        var target = targetEntity.Target;
        if (targetEntity.HasTargetMoved(physical.Position, target.position)) {
          animator.ResetModelPositionAfterAnimations(physical);
          reachedPlace = false;
          animator.SetBool("Using", false);
          yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, target.position, 0.6f)));
        }

        // reachedPlace starts false, so the first frame snaps and plays the idle animation even
        // when already in place.
        if (!reachedPlace) {
          reachedPlace = true;
          yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, target, 0.4f)));

          animator.SetBool("Using", true);
          animator.SetTrigger("MasseuseIdle");
          yield return runner.WaitFor(runner.Run(animator.WaitForState("PreMachine_Idle")));
          yield return Timing.WaitForSeconds(1f);
        }
      }
      
      animator.SetTrigger("FinishUse");
      yield return runner.WaitFor(runner.Run(animator.WaitForState("Masseuse_Idle")));
      animator.ResetModelPositionAfterAnimations(physical);
      
      yield return Timing.WaitForOneFrame;
    }
  }
}
