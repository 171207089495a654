/*
 * Supplies the reception staff transform, read from the gym service on every access.
 */
namespace AI {
  public class ReceptionTarget : TargetPositionBase, ITargetPosition, IEntity {
    public UnityEngine.Transform Target => _gymService.Reception.StaffPos;
  }
}
