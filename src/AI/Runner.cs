/*
 * Runs behaviour coroutines on MEC under a tag, so Kill stops every coroutine started through Run
 * with that tag, including ones from other runners sharing it.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace AI
{
  public class Runner : IRunner<CoroutineHandle>
  {
    private string _tag;
    public EntityContainer Container { get; private set; }
    public object Owner { get; private set; }
    public float DeltaTime => Time.deltaTime;

    public Runner(object owner, EntityContainer container,
      string tag)
    {
      Owner = owner;
      Container = container;
      _tag = tag;
    }

    public CoroutineHandle Run(IEnumerator<float> coroutine)
    {
      return Timing.RunCoroutine(coroutine, _tag);
    }

    public float WaitFor(CoroutineHandle handle)
    {
      // Yielding this value pauses the calling MEC coroutine until the handle finishes.
      return Timing.WaitUntilDone(handle);
    }

    public void Kill() {
      Timing.KillCoroutines(_tag);
    }
  }
}
