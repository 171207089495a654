/*
 * Runs behaviour coroutines without MEC, stepping them by explicit time. The constructor swaps the
 * container's agent and animator for offline versions that Dispose swaps back. Run only queues a
 * coroutine; ExecuteUntil calls Tick until that coroutine is gone or the time budget runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEC;
using UnityEngine;
using UnityEngine.Assertions;

namespace AI {
  public class OfflineRunner : IRunner<int>, IDisposable {
    /// <summary>
    /// Static, so handles are shared across every instance; the first Run returns 0.
    /// </summary>
    private static int _handlerIDs = -1;
    
    private float _wait = -1;
    private Dictionary<int, IEnumerator<float>> _coroutines 
      = new Dictionary<int, IEnumerator<float>>();
    
    private List<IOfflineEntity> _offlineEntities = new List<IOfflineEntity>();
    
    private List<IEntity> _realEntities = new List<IEntity>();
    
    public EntityContainer Container { get; private set; }
    
    public object Owner { get; private set; }
    
    public float DeltaTime { get; private set; }

    public OfflineRunner(object owner, EntityContainer container) {
      Owner = owner;
      Container = container;
      var agent = container.GetEntity<IAgent>();
      _realEntities.Add(agent);
      container.RemoveEntity(agent);
      var offlineAgent = new OfflineAgent(container.GetEntity<IPhysical>());
      container.AddEntity(offlineAgent);
      _offlineEntities.Add(offlineAgent);
      
      var animator = container.GetEntity<IAnimatorEntity>();
      _realEntities.Add(animator);
      container.RemoveEntity(animator);
      var offlineAnimator = new OfflineAnimator();
      container.AddEntity(offlineAnimator);
      _offlineEntities.Add(offlineAnimator);
    }

    public void Dispose() {
      IOfflineEntity offlineEntity = null;
      do {
        offlineEntity = Container.GetEntity<IOfflineEntity>();
        Container.RemoveEntity(offlineEntity);
      } while (offlineEntity != null);
      
      foreach (var realEntity in _realEntities) {
        Container.AddEntity(realEntity);
      }
    }
    
    public int Run(IEnumerator<float> coroutine) {
      _handlerIDs++;
      _coroutines.Add(_handlerIDs, coroutine);
      return _handlerIDs;
    }

    public float WaitFor(int handle) {
      // Note: its fine, because inside ExecuteUntil we
      // do the hack with changing DeltaTime
      return 0f;
    }

    public void Tick(float deltaTime) {
      DeltaTime = deltaTime;

      // A positive value yielded earlier is held in _wait and counts down across ticks before any
      // coroutine resumes.
      _wait -= deltaTime;
      if (_wait <= 0) {
        var toRemove = _coroutines.Keys.ToArray();
        // Walks the key snapshot from its end, removing each finished coroutine and stopping at
        // the first one that yields; because WaitFor returns 0, a waiting parent reached here
        // resumes in the same tick.
        for (int i = toRemove.Length - 1; i >= 0; i--) {
          var key = toRemove[i];
          var coroutine = _coroutines[key];
          if (coroutine.MoveNext()) {
            var wait = coroutine.Current;
            if (wait > 0f) {
              _wait = wait;
            }
            break;
          }
          
          _coroutines.Remove(key);
        }
      }

      // Offline entities get the full delta every tick, even while coroutines wait.
      for (int i = 0; i < _offlineEntities.Count; i++) {
        _offlineEntities[i].PassTime(DeltaTime);
      }
    }

    public bool ExecuteUntil(int handle, ref double seconds) {
      // Ticks in steps of at most one second: 2.5 seconds runs 1, 1 and 0.5; returns true as soon
      // as the handle is gone, leaving unspent time in seconds, and false when the budget is used
      // up.
      while (seconds > 0) {
        var delta = 1f;
        if (delta > seconds) {
          delta = Mathf.Clamp(delta, 0f, (float) seconds);
        }
        seconds -= delta;
        
        Tick(delta);
        
        if (!_coroutines.ContainsKey(handle)) {
          return true;
        }
      }

      return false;
    }
  }
}
