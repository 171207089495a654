using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quests
{
    /// <summary>
    /// A quest asset holding an ordered line of components.
    /// </summary>
    [CreateAssetMenu(menuName = ("Quests/Quest"))]
    public class Quest : ScriptableObject
    {
        public string Name;
        [SerializeField]
        private QuestComponent[] QuestComponents;

        /// <summary>
        /// Clones quest components and creates the quest line.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<QuestComponent> GetQuestLine()
        {
            // Captured by the lambda; the line is built once, in order, so each component chains
            // to the one before it.
            QuestComponent questComponentBefore = null;
            return QuestComponents.Select(questComponentOriginal =>
            {
                // Clone
                var questComponentCurrent = questComponentOriginal.Clone();

                // The first component keeps its own check; each later one also needs the one
                // before to be complete.
                if(questComponentBefore != null)
                {
                    // Add a check to the quest component that checks for the completition of the quest component before in line.
                    CheckQuestComponentCompleted checkPrev = CreateInstance<CheckQuestComponentCompleted>();
                    checkPrev.QuestID = questComponentBefore.ID;

                    // ...and then a check that the component initially had.
                    CheckAnd checkAnd = CreateInstance<CheckAnd>();
                    // The previous component's check comes first; the component's own check is
                    // kept inside the new And.
                    checkAnd.Checks = new QuestCheck[] { checkPrev, questComponentCurrent.Check };
                    questComponentCurrent.Check = checkAnd;
                }
  
                questComponentBefore = questComponentCurrent;

                return questComponentCurrent;

            }).ToList();
        }

        /// <summary>
        /// Matches by component id on the asset's own components, not on cloned ones.
        /// </summary>
        public bool ContainsQuestComponent(string targetComponentId)
        {
            for(int compIndex = 0; compIndex < QuestComponents.Length; ++compIndex)
            {
                if(QuestComponents[compIndex].ID == targetComponentId)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
