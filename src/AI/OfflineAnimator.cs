/*
 * Animator replacement for offline simulation: every call does nothing and WaitForState finishes
 * at once, so behaviours never wait on animations.
 */
using System.Collections.Generic;

namespace AI {
  public class OfflineAnimator : IAnimatorEntity, IOfflineEntity {
    public void ResetModelPositionAfterAnimations(IPhysical physical) { }

    public void SetBool(string name, bool value) { }
    public void SetTrigger(string name) { }
    public IEnumerator<float> WaitForState(string state) { yield break; }
    
    public void PassTime(float seconds) { }

    public void SetInt(string name, int value) { }

    public void ResetPositionAndRotation() { }
  }
}
