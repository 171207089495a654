/*
 * Polls animator layer 0 each frame until its current state has the given name, checking before
 * the first yield; it never ends otherwise.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace AI
{
  public static class Utilities
  {
    public static IEnumerator<float> WaitForState(Animator animator, string waitForState)
    {
      while (true)
      {
        var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsName(waitForState))
          break;
        yield return Timing.WaitForOneFrame;
      }
    }
  }
}
