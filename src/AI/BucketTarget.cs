/*
 * Supplies the janitor bucket's staff transform, read from the gym service on every access.
 */
namespace AI {
  public class BucketTarget : TargetPositionBase, ITargetPosition, IEntity {
    public UnityEngine.Transform Target => _gymService.JanitorBucket.StaffPos;
  }
}
