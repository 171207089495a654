/*
 * Supplies the masseuse bed's staff entry transform, read from the gym service on each access.
 */
using MEC;
using UnityEngine;

namespace AI {
  public class MasseuseBedTarget : TargetPositionBase, ITargetPosition, IEntity {
    public Transform Target => _gymService.MasseuseBed.StaffEntry;
  }
}
