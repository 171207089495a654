/*
 * Drives a janitor in a repeating cycle: walk to the bucket, straddle it and idle, then step off
 * and sweep random floors when cleaning is requested. Entities come from the runner's container,
 * and each child coroutine is started with Run and awaited with WaitFor, so steps run one after
 * another. If the service held in dirt is null, cleaning never starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEC;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AI {
  public static class JanitorBehaviours {
    public static IEnumerator<float> JanitorFlow<Т>(IRunner<Т> runner) {
      var container = runner.Container;

      var physical = container.GetEntity<IPhysical>();
      var targetEntity = container.GetEntity<BucketTarget>();
      var animator = container.GetEntity<IAnimatorEntity>();
      var cleaning = container.GetEntity<ICleaning>();
      var exitGym = container.GetEntity<ExitGymEntity>();
      var dirt = Singleton<ServiceLocator>.Instance.GetService<RenneTro.IRenneTroService>();

      var target = targetEntity.Target;
      animator.SetBool("Using", false);

      while (!exitGym.Exit)
      {
        yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, target.position, 0.6f)));
        yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, target, 0.4f)));

        animator.SetBool("Using", true);
        animator.SetTrigger("JanitorStraddle");
        yield return runner.WaitFor(runner.Run(animator.WaitForState("PreMachine_Idle")));

        // Idles while still on the bucket spot, not exiting and not asked to clean; a null service
        // skips the cleaning check.
        while (!targetEntity.HasTargetMoved(physical.Position, target.position) && 
          !exitGym.Exit && (dirt == null || !cleaning.ShouldClean)) 
        {
          // Below half cleanliness, each idle second may trigger the complaint animation.
          if (dirt != null && dirt.GymCleanliness.Value < 0.5f) {
            yield return runner.WaitFor(runner.Run(GetAngryForNotBeingToldToClean(runner)));
          }
          yield return Timing.WaitForSeconds(1f);
        }

        animator.SetBool("Using", false);
        animator.SetTrigger("FinishUse");

        yield return runner.WaitFor(
          runner.Run(animator.WaitForState("Walking")));
        // Runs only after the Walking state is reached, so the offset left by the finish animation
        // is folded into the body.
        animator.ResetModelPositionAfterAnimations(physical);

        if (dirt != null && cleaning.ShouldClean) {
          yield return runner.WaitFor(runner.Run(WalkAndClean(runner)));
        }
      }
    }

    private static IEnumerator<float> WalkAndClean<Т>(IRunner<Т> runner) {
      var container = runner.Container;
      var cleaning = container.GetEntity<ICleaning>();
      var exitGym = container.GetEntity<ExitGymEntity>();
      var broom = container.GetEntity<BroomAnimator>();
      var staffSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>()
        .Load<StaffSettings>();

      var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
      
      broom.ActivateBroomEffect(true);
      // Each pass picks a random floor, walks there and waits JanitorClean1SpotSeconds; the broom
      // effect stays on across all passes.
      while(!exitGym.Exit && cleaning.ShouldClean) {
        var targetPosition = gym.AllFloors.ToArray().xGetRandomItem().Position;
        
        yield return runner.WaitFor(runner.Run(Behaviours.GoTo(
          runner, targetPosition, 0.6f)));
        
        yield return Timing.WaitForSeconds(staffSettings.JanitorClean1SpotSeconds);
      }
      broom.ActivateBroomEffect(false);
    }

    private static IEnumerator<float> GetAngryForNotBeingToldToClean<Т>(IRunner<Т> runner) {
      var container = runner.Container;
      var animator = container.GetEntity<IAnimatorEntity>();
      
      // About one call in five plays the PersonalTrainerEncourage trigger for two seconds and then
      // re-zeroes the model; otherwise it returns at once.
      bool diceRoll20Percent = UnityEngine.Random.Range(0f, 1f) < 0.2f;
      if(diceRoll20Percent){
        animator.SetTrigger("PersonalTrainerEncourage");
        yield return Timing.WaitForSeconds(2f);
        animator.ResetPositionAndRotation();
      }
    }
  }
}
