/*
 * Wraps a Unity Animator for AI behaviours: parameter setters, waiting for an animation state, and
 * moving the model's animation offset onto the physical body.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace AI {
  public class AnimatorEntity : IAnimatorEntity {
    private Animator _animator;

    public AnimatorEntity(Animator animator) {
      _animator = animator;
    }

    public void SetBool(string name, bool value) {
      _animator.SetBool(name, value);
    }

    public void SetTrigger(string name) {
      _animator.SetTrigger(name);
    }

    public void SetInt(string name, int value) {
      _animator.SetInteger(name, value);
    }

    /// <summary>
    /// Reads the model's world position and local rotation before zeroing its local transform, then
    /// gives the body that x and z with its own height and turns it by the old local rotation.
    /// </summary>
    public void ResetModelPositionAfterAnimations(IPhysical physical) {
      var beforePos = _animator.transform.position;
      var beforeRot = _animator.transform.localRotation;
      _animator.transform.localRotation = Quaternion.identity;
      _animator.transform.localPosition = Vector3.zero;
      
      physical.Rotation = beforeRot * physical.Rotation;
      beforePos.y = physical.Position.y;
      physical.Position = beforePos;
    }

    public void ResetPositionAndRotation() {
      _animator.transform.localRotation = Quaternion.identity;
      _animator.transform.localPosition = Vector3.zero;
    }

    public IEnumerator<float> WaitForState(string state) {
      yield return Timing.WaitUntilDone(Timing.RunCoroutine(
          Utilities.WaitForState(_animator, state)
        )
      );
    }
  }
}
