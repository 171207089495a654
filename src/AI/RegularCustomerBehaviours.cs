/*
 * Composes customer behaviours into full equipment and furniture use for a regular: straddle, use
 * and unstraddle run in order, each awaited before the next, and equipment use can add trainer
 * bonus XP afterwards.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace AI {
	public static class RegularCustomerBehaviours {
    public static IEnumerator<float> UseGymEquipment<T>(IRunner<T> runner) {
      var container = runner.Container;
      var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
      // Target must be a GymEquipmentView or the cast throws; the machine is read before use so
      // the XP goes to it even if Target changes.
      var gymEquipment = ((GymEquipmentView)equipmentUse.Target).GymEquipment;

      yield return runner.WaitFor(
        runner.Run(CustomerBehaviours.UseGymEquipment(runner)));

      // A personal trainer assigned to this regular adds bonus XP to the machine's stat.
      var staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
      var trainer = staff.GetStaffView<PersonalTrainer>();
      // The runner's owner must be a RegularCustomer, as in FinishRegularQueue's offline runner.
      var regular = (RegularCustomer)runner.Owner;
      if (trainer != null && staff.GetAssigneeForTrainer() == regular) {
        var stat = gymEquipment.CompetitionStat;
        // Strength and Speed use their own XP change; every other stat uses the beauty value.
        var gain = stat == StatName.Strength ? gymEquipment.StrengthXpChangeOnUse : stat == StatName.Speed ? gymEquipment.SpeedXpChangeOnUse : gymEquipment.BeautyXpChangeOnUse;
        regular.Stats.AddXpTo(stat, trainer.AddAndShowBonusStatXp(stat, gain));
      }
    }

    public static IEnumerator<float> FullyUseGymEquipment<T>(IRunner<T> runner) {
      yield return runner.WaitFor(
        runner.Run(CustomerBehaviours.StraddleEquipment(runner)));
      
      yield return runner.WaitFor(
        runner.Run(UseGymEquipment(runner)));
      
      yield return runner.WaitFor(
        runner.Run(CustomerBehaviours.UnstraddleEquipment(runner)));
    }

    public static IEnumerator<float> FullyUseFurniture<T>(IRunner<T> runner) {
      yield return runner.WaitFor(
        runner.Run(CustomerBehaviours.StraddleEquipment(runner)));
      
      yield return runner.WaitFor(
        runner.Run(CustomerBehaviours.UseFurniture(runner)));
      
      yield return runner.WaitFor(
        runner.Run(CustomerBehaviours.UnstraddleEquipment(runner)));
    }
  }
}
