/*
 * Starts AI for customers and staff and fast-forwards regulars. Customers and staff get live MEC
 * runners; staff run their type's flow, then the exit routine, and are destroyed.
 * FinishRegularQueue replays a regular's queued commands on an OfflineRunner for a given span of
 * time, removing each command that completes and stopping at the first one it cannot simulate or
 * when time runs out.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.Assertions;
using Object = UnityEngine.Object;

namespace AI
{
  public class RunnerService : IService
  {
    private readonly Dictionary<RegularCustomer, Runner> _regularCustomerRunners;

    public RunnerService()
    {
      _regularCustomerRunners = new Dictionary<RegularCustomer, Runner>();
    }
    
    public void RunCustomer(Customer newCustomer)
    {
      var runner = new Runner(newCustomer,
        newCustomer.EntityContainer,
        "tag_Customer");
      
      // CustomerFlow itself is started without the runner's tag; only coroutines it starts through
      // the runner carry tag_Customer.
      var coroutine = Timing.RunCoroutine(CustomerBehaviours.CustomerFlow(runner));
    }

    public void FinishRegularQueue(RegularCustomer regularCustomer, double timePassed) {
      var offlineRunner = new OfflineRunner(regularCustomer,
        regularCustomer.EntityContainer);
      int handle;
      // using ensures Dispose puts the real agent and animator back even if simulation throws.
      using (offlineRunner) {
        var eqUse = regularCustomer.EntityContainer.GetEntity<CustomerEquipmentUse>();
        var commands = regularCustomer.Commands;
        // Example: with 2.5 seconds left and a GoTo needing 4, ExecuteUntil ticks 1, 1 and 0.5,
        // returns false and leaves the command at the head with timePassed at 0.
        while (commands.Count > 0 && timePassed > 0) {
          bool stop = false;
          var command = commands[0];
          if (command.Name == "GoTo") {
            handle = offlineRunner.Run(Behaviours.GoTo(
              offlineRunner, command.Position, 0.6f));
            stop = offlineRunner.ExecuteUntil(handle, ref timePassed);
          }
          else if (command.Name != "Use") {
            // Heal and Retire are left queued for the live command executor.
            break;
          }
          else {
            var evo = command.EntityView;
            var pos = evo.transform.position;
            handle = offlineRunner.Run(Behaviours.GoTo(
              offlineRunner, evo.transform.position, 0.6f));
            offlineRunner.ExecuteUntil(handle, ref timePassed);

            // Only when the view accepts the regular is Target set and the full use run; a
            // completed use releases the reservation and drops the command.
            if (evo.CanBeAddedToRegularQueue(regularCustomer)) {
              eqUse.Target = evo;
              if (evo is GymEquipmentView) {
                handle = offlineRunner.Run(RegularCustomerBehaviours.FullyUseGymEquipment(
                  offlineRunner));
              }
              else if (evo is FurnitureView) {
                handle = offlineRunner.Run(RegularCustomerBehaviours.FullyUseFurniture(
                  offlineRunner));
              }

              stop = offlineRunner.ExecuteUntil(handle, ref timePassed);
              if (stop) {
                evo.ClearReservation(regularCustomer);
              }
            }
          }

          // Unfinished commands stay at the head, so the next loop pass retries it while time
          // remains.
          if (stop) {
            commands.RemoveAt(0);
          }
        }       
      }
    }

    public void StopRegularCustomer(RegularCustomer regularCustomer) {
      // Absent customers are ignored; otherwise the runner's tagged coroutines are killed and the
      // entry removed.
      if (_regularCustomerRunners.ContainsKey(regularCustomer)) {
        _regularCustomerRunners[regularCustomer].Kill();
        _regularCustomerRunners.Remove(regularCustomer);
      }
    }

    public void RunStaffMember(StaffMemberView staffMemberView)
    {
      var staffType = staffMemberView.Contract.StaffType;
      
      var runner = new Runner(staffMemberView,
        staffMemberView.EntityContainer,
        $"tag_{staffType}");

      runner.Run(RunStaffFlow(runner, staffMemberView));
    }

    private IEnumerator<float> RunStaffFlow(AI.Runner runner, StaffMemberView staffMemberView)
    {
      var staffType = staffMemberView.Contract.StaffType;
      
      // A staff type with no case goes straight to the exit walk.
      switch (staffType){
        case StaffType.Receptionist:
          yield return runner.WaitFor(runner.Run(ReceptionistBehaviours.GreetCustomers(runner)));
          break;
        case StaffType.Barista:
          yield return runner.WaitFor(runner.Run(BaristaBehavioursAndEntities.BaristaFlow(runner)));
          break;
        case StaffType.Janitor:
          yield return runner.WaitFor(runner.Run(JanitorBehaviours.JanitorFlow(runner)));
          break;
        case StaffType.Masseuse:
          yield return runner.WaitFor(runner.Run(MasseuseBehaviours.MasseuseFlow(runner)));
          break;
        case StaffType.PersonalTrainer:
          yield return runner.WaitFor(runner.Run(PersonalTrainerBehaviours.FollowCustomer(runner)));
          break;
      }
      
      yield return runner.WaitFor(runner.Run(Behaviours.ExitGym(runner)));
      
      yield return Timing.WaitForOneFrame;
      // The staff service is told before the GameObject is destroyed; Unity completes the destroy
      // at the end of the frame.
      var staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
      staff.StaffMemberAboutToBeDestroyed(staffMemberView);
      Object.Destroy(staffMemberView.gameObject);
    }
  }
}
