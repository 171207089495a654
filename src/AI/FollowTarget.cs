/*
 * A trainer's assignment: the transform to follow and the regular whose equipment use is watched.
 */
using UnityEngine;

namespace AI
{
  public class FollowTarget : IEntity, ITargetPosition
  {
    public Transform Target { get; set; }
    public RegularCustomer Regular { get; set; }
  }
}
