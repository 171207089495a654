/*
 * Holds entities that behaviours fetch by type; lookup returns the first match in insertion order.
 */
using System.Collections.Generic;

namespace AI {
  public class EntityContainer {
    private List<IEntity> _entities;

    public EntityContainer(params IEntity[] entities) {
      _entities = new List<IEntity>(entities.Length);
      for (int i = 0; i < entities.Length; i++) {
        _entities.Add(entities[i]);
      }
    }

    public void AddEntity(IEntity stateObj) {
      _entities.Add(stateObj);
    }

    /// <summary>
    /// Matches runtime types, so an interface finds its first implementer; returns default (null
    /// for interfaces) when none match.
    /// </summary>
    public T GetEntity<T>() where T : IEntity {
      for (int i = 0; i < _entities.Count; i++) {
        if (typeof(T).IsAssignableFrom(_entities[i].GetType()))
          return (T)_entities[i];
      }

      return default;
    }

    public void RemoveEntity<T>(T entity) where T : IEntity {
      _entities.Remove(entity);
    }
  }
}
