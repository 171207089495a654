/*
 * Base class for quest action assets, each of which runs its effect for a quest through Execute.
 */
using UnityEngine;

namespace Quests {
  public abstract class QuestAction : ScriptableObject {

    public abstract void Execute(Quest quest);

  }
}
