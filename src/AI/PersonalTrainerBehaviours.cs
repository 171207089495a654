/*
 * Drives a personal trainer: go to reception, then follow the assigned regular while one is set,
 * either encouraging them at their equipment or resting at the bar, and return to reception with a
 * reminder bubble when no one is assigned. FollowTarget is read on every pass, so reassigning or
 * clearing it redirects the trainer at the next check. Each step is a child coroutine run through
 * the runner and awaited before the next.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AI
{
  public static class PersonalTrainerBehaviours
  {
    public static IEnumerator<float> FollowCustomer<Т>(IRunner<Т> runner)
    {
      var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
      var staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
      var staffSettings = Singleton<ServiceLocator>
        .Instance.GetService<ISettingsService>().Load<StaffSettings>();

      var container = runner.Container;
      var exitGym = container.GetEntity<ExitGymEntity>();
      var followTarget = container.GetEntity<FollowTarget>();
      var animator = container.GetEntity<IAnimatorEntity>();
      var physical = container.GetEntity<IPhysical>();

      yield return Timing.WaitForOneFrame;
      
      yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, gym.Reception.CheckinPos.position, 0.6f)));
      
      while (!exitGym.Exit)
      {
        if (followTarget.Target != null)
        {
          animator.SetBool("Using", false);
          yield return runner.WaitFor(runner.Run(animator.WaitForState("Idle")));
          yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, followTarget.Target.position, 1.5f)));

          // Stays near the regular while within 2 units: squared distance 3.61 (1.9 units) keeps
          // the loop, 4.41 (2.1 units) exits it and the outer loop walks again.
          while (followTarget.Target != null && 
                 ( physical.Position - followTarget.Target.position).sqrMagnitude < 4f && !exitGym.Exit) {
            
            var eqUse = followTarget.Regular.StateEquipmentUse;
            
            // Rolled on each pass; it only decides the furniture case below.
            bool diceRoll20Percent = Random.Range(0f, 1f) < 0.2f;
            
            if (eqUse.IsUsingEquipment) {
              animator.SetInt("PersonalTrainerStyle", (int)staff.PersonalTrainerTrainingStyle);
              
              // Gym equipment always earns encouragement; furniture does so on one pass in five;
              // anything else sends the trainer to the bar.
              if(eqUse.Target is GymEquipmentView || (diceRoll20Percent && eqUse.Target is FurnitureView) ){
                yield return runner.WaitFor(runner.Run(EncourageRegular(runner)));
              }
              else {
                yield return runner.WaitFor(runner.Run(RestAtBar(runner)));
              }
            }
            else {
              // A regular not on equipment is rechecked once a second.
              yield return Timing.WaitForSeconds(1f);
            }
          }
          // Runs when the regular walks off, the target clears or exit is set, folding any
          // animation offset into the body before the next step.
          animator.ResetModelPositionAfterAnimations(physical);
        }
        else // Let's go back to reception and wait
        {
          yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, gym.Reception.CheckinPos.position, 0.6f)));
          yield return runner.WaitFor(runner.Run(ShowAssignReminderBubble(runner, staffSettings)));
        }
      }
    }

    private static IEnumerator<float> RestAtBar<Т>(IRunner<Т> runner)
    {
      var container = runner.Container;
      var followTarget = container.GetEntity<FollowTarget>();
      var animator = container.GetEntity<IAnimatorEntity>();
      var exitGym = container.GetEntity<ExitGymEntity>();

      var barView = Singleton<ServiceLocator>.Instance.GetService<IGymService>().BaristaBar;

      animator.SetBool("Using", false);

      yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, barView.CustomerPos.position, 0.75f)));
      yield return runner.WaitFor(runner.Run(Behaviours.RotateTowards(runner, barView.transform.position, 0.4f)));

      // The regular is captured so the wait ends as soon as FollowTarget points at someone else.
      var regular = followTarget.Regular;

      var eqUse = followTarget.Regular.StateEquipmentUse;
      while(eqUse.IsUsingEquipment && !exitGym.Exit && 
        followTarget.Target != null && followTarget.Regular == regular) {
        yield return Timing.WaitForSeconds(1f);
      }
    }

    private static IEnumerator<float> EncourageRegular<Т>(IRunner<Т> runner)
    {
      var container = runner.Container;
      var followTarget = container.GetEntity<FollowTarget>();
      var animator = container.GetEntity<IAnimatorEntity>();
      var exitGym = container.GetEntity<ExitGymEntity>();

      var regular = followTarget.Regular;

      var eqUse = followTarget.Regular.StateEquipmentUse;
      while(eqUse.IsUsingEquipment && !exitGym.Exit && 
        followTarget.Target != null && followTarget.Regular == regular) {
        // Each one-second pass has a one-in-five chance to turn to the regular and play the
        // two-second encourage animation, so such a pass lasts about three seconds plus the turn.
        bool diceRoll20Percent = Random.Range(0f, 1f) < 0.2f;
        if(diceRoll20Percent){
          yield return runner.WaitFor(runner.Run(Behaviours.RotateTowards(runner, followTarget.Target.position, 0.4f)));
          animator.SetBool("Using", true);
          
          animator.SetTrigger("PersonalTrainerEncourage");
          yield return Timing.WaitForSeconds(2f);
          animator.ResetPositionAndRotation();
          
          animator.SetBool("Using", false);
        }
        
        yield return Timing.WaitForSeconds(1f);
      }
    }

    private static IEnumerator<float> ShowAssignReminderBubble<Т>(IRunner<Т> runner, StaffSettings staffSettings) {
      var comicsBubbleEntity = runner.Container.GetEntity<ComicsBubbleEntity>();
      var container = runner.Container;
      var followTarget = container.GetEntity<FollowTarget>();
      var exitGym = container.GetEntity<ExitGymEntity>();
      int counter = 0;
      bool displayed = false;
      
      var restartTime = staffSettings.PersonalTrainerWaitSeconds 
                        + staffSettings.PersonalTrainerComplainSeconds;
                        
      // Each pass is one second. With wait 10 and complain 5, the bubble first shows when counter
      // reaches 11, then again every 16 passes after counter exceeds 15 and restarts; the loop
      // ends once a target is assigned or exit is set.
      while (followTarget.Target == null && !exitGym.Exit) {
        if (counter > restartTime) {
          counter = 0;
          displayed = false;
        }
        else if (!displayed && counter > staffSettings.PersonalTrainerWaitSeconds) {
          comicsBubbleEntity.ComicsBubble.ShowDissatisfactionCustomerNotAssigned();
          displayed = true;
        }
        counter++;
        yield return Timing.WaitForSeconds(1f);
      }
    }
  }
}
