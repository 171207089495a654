/*
 * Provides movement coroutines for runner-driven agents: walking to a point with the navigation
 * agent, walking to the gym spawn point, snapping onto a transform, and turning to face a point.
 * Each one fetches the entities it needs from the runner's container when it starts. Callers await
 * them through runner.Run and runner.WaitFor, as ExitGym does with GoTo.
 */
namespace AI
{
    using System.Collections.Generic;

    using MEC;

    using UnityEngine;

    public static class Behaviours
    {
        /// <summary>
        /// The agent is enabled and released toward the destination, then polled each frame until
        /// the body is within reachDistance, the agent stops by itself, or time spent without a
        /// path passes 0.25 s; every exit from the loop then stops and disables the agent.
        /// </summary>
        public static IEnumerator<float> GoTo<T>(IRunner<T> runner, Vector3 destination, float reachDistance = 0.6f)
        {
            IAgent agent = runner.Container.GetEntity<IAgent>();
            IPhysical position = runner.Container.GetEntity<IPhysical>();

            agent.EnabledAgent = true;
            // One frame passes between enabling the agent and setting its destination, and another
            // before polling begins.
            yield return Timing.WaitForOneFrame;
            agent.SetDestination(destination);
            agent.IsStopped = false;
            yield return Timing.WaitForOneFrame;
            float waitForPath = 0;
            while (!agent.IsStopped)
            {
                yield return Timing.WaitForOneFrame;
                // Distance is measured in 3D, so a height gap between body and destination also
                // counts against reachDistance.
                float distanceToTarget = Vector3.Distance(destination, position.Position);

                if (distanceToTarget <= reachDistance)
                {
                    break;
                }

                if (!agent.HasPath)
                {
                    // Only frames without a path add to this total and it is never reset, so ten
                    // 0.03 s pathless frames (0.3 s) end the walk even if a path appeared between
                    // them.
                    waitForPath += Time.deltaTime;
                    if (waitForPath > 0.25f)
                    {
                        break;
                    }
                }
            }

            // The agent is stopped first and only disabled a frame later.
            agent.IsStopped = true;
            yield return Timing.WaitForOneFrame;
            agent.EnabledAgent = false;
            yield return Timing.WaitForOneFrame;
        }

        public static IEnumerator<float> ExitGym<T>(IRunner<T> runner)
        {
            IGymService gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            // The spawn position is read once, so the walk aims where the spawn point was when
            // this started.
            Vector3 exitPos = gym.SpawnPoint.position;
            yield return runner.WaitFor(runner.Run(GoTo(runner, exitPos)));
        }

        /// <summary>
        /// Rotation and position are blended from their starting values toward the transform over
        /// animTime using the runner's delta time; with 0.4 s and 0.1 s frames the blend goes 0,
        /// 0.25, 0.5, 0.75. The transform is reread each frame, so a moving target is followed.
        /// </summary>
        public static IEnumerator<float> SnapToTransform<T>(IRunner<T> runner, Transform snapTo, float animTime = 0.4f)
        {
            IPhysical physical = runner.Container.GetEntity<IPhysical>();
            float timer = 0;
            Quaternion initialRotation = physical.Rotation;
            Vector3 initialPosition = physical.Position;
            while (timer < animTime)
            {
                physical.Rotation = Quaternion.Lerp(initialRotation, snapTo.rotation, timer / animTime);
                physical.Position = Vector3.Lerp(initialPosition, snapTo.position, timer / animTime);
                yield return Timing.WaitForOneFrame;
                timer += runner.DeltaTime;
            }

            // The exact pose is set after the loop because the last blended frame stops short of
            // the full blend.
            physical.Rotation = snapTo.rotation;
            physical.Position = snapTo.position;
        }

        public static IEnumerator<float> RotateTowards<T>(
            IRunner<T> runner,
            Vector3 lookAt,
            float animTime = 0.4f)
        {
            IPhysical physical = runner.Container.GetEntity<IPhysical>();
            float timer = 0;
            Quaternion initialRotation = physical.Rotation;
            // Only the starting position is used, and the facing includes any height difference,
            // so the body can pitch as well as turn.
            Quaternion targetRotation = Quaternion.LookRotation(lookAt - physical.Position, Vector3.up);
            while (timer < animTime)
            {
                physical.Rotation = Quaternion.Lerp(initialRotation, targetRotation, timer / animTime);
                yield return Timing.WaitForOneFrame;
                timer += runner.DeltaTime;
            }

            physical.Rotation = targetRotation;
        }
    }
}
