/*
 * Replaces the navigation agent in offline simulation, moving the body straight toward its
 * destination on the horizontal plane as time is passed.
 */
using UnityEngine;

namespace AI {
  public class OfflineAgent : IAgent, IOfflineEntity {
    
    private const float SPEED = 3f;

    private IPhysical _physical;
    private Vector3? _finalDestination;

    public OfflineAgent(IPhysical physical) {
      _physical = physical;
    }
    
    public bool IsStopped { get; set; }
    public float Velocity => 2f;
    public bool HasPath => true;
    public bool EnabledAgent { get; set; }
    
    public void PassTime(float seconds) {
      if (!_finalDestination.HasValue || IsStopped) {
        return;
      }

      // Example: 2 units away with 1 second passed gives a step of 3, longer than the gap, so the
      // body lands exactly on the destination.
      var newPos = _finalDestination.Value - _physical.Position;
      newPos.y = 0;
      var delta = newPos.normalized * (SPEED * seconds);
      if (delta.sqrMagnitude > newPos.sqrMagnitude) {
        delta = newPos;
      }
      _physical.Position = _physical.Position + delta;
    }

    public bool SetDestination(Vector3 target) {
      _finalDestination = target;
      return true;
    }
  }
}
