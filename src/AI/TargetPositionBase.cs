/*
 * Base for staff targets, holding the gym service fetched at construction.
 */
using UnityEngine;

namespace AI {
  public class TargetPositionBase {
    protected readonly IGymService _gymService;

    public TargetPositionBase() {
      _gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
    }

    /// <summary>
    /// Compares only x and z with Mathf.Approximately, so height differences never count.
    /// </summary>
    public bool HasTargetMoved(Vector3 staffPos, Vector3 targetPos) {
      if (!Mathf.Approximately(staffPos.x, targetPos.x)) {
        return true;
      }
      if (!Mathf.Approximately(staffPos.z, targetPos.z)) {
        return true;
      }

      return false;
    }
  }
}
