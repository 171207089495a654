/*
 * Runs a barista's work loop as a coroutine. It walks to the bar's staff point, snaps onto it,
 * starts the bar animation and idles there, now and then playing a straddle on both the barista
 * and the bar. Each step is started through the runner and awaited before the next one begins. The
 * loop repeats until the exit entity's flag is set.
 */
namespace AI
{
    using System.Collections.Generic;

    using MEC;

    using UnityEngine;

    public static class BaristaBehavioursAndEntities
    {
        public static IEnumerator<float> BaristaFlow<Т>(IRunner<Т> runner)
        {
            EntityContainer container = runner.Container;
            IPhysical physical = container.GetEntity<IPhysical>();
            BarTarget targetEntity = container.GetEntity<BarTarget>();
            IAnimatorEntity animator = container.GetEntity<IAnimatorEntity>();
            ExitGymEntity exitGym = container.GetEntity<ExitGymEntity>();

            Transform target = targetEntity.Target;
            BarView barView = targetEntity.BarView;

            // One frame passes before the bar is told the barista's sex; entities are fetched
            // before this wait.
            yield return Timing.WaitForOneFrame;

            barView.SetCustomerSex(targetEntity.BaristaSex);

            // Each pass of the outer loop resets the Using flag and walks back to the staff point,
            // so a moved target is followed on the next pass.
            while (!exitGym.Exit)
            {
                animator.SetBool("Using", false);

                yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, target.position)));
                yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, target)));

                animator.SetBool("Using", true);
                animator.SetTrigger("BarIdle");
                yield return runner.WaitFor(runner.Run(animator.WaitForState("PreMachine_Idle")));

                // The cached transform is reread on every check, so a moved staff point ends the
                // idle loop and sends the barista walking again.
                while (!targetEntity.HasTargetMoved(physical.Position, target.position) && !exitGym.Exit)
                {
                    yield return Timing.WaitForSeconds(1f);

                    // Each one-second tick has about a 15% chance of a straddle, since a uniform
                    // value in 0 to 1 exceeds 0.85 that often, and none once exit is set.
                    if (Random.Range(0f, 1f) > 0.85f & !exitGym.Exit)
                    {
                        animator.SetTrigger("BarStraddle");
                        barView.TriggerStraddle();

                        yield return Timing.WaitForOneFrame;
                        yield return runner.WaitFor(runner.Run(animator.WaitForState("Bar_Idle")));
                    }
                }
            }
        }
    }
}
