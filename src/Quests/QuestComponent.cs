/*
 * Serializable pairing of a completion check with the action to run, keyed by a GUID string held
 * in a marked field. GenID replaces the key with a fresh random GUID. Clone keeps the same key, so
 * a copy is looked up under the same ID as its original.
 */
using System;
using UnityEngine;

namespace Quests
{
    [Serializable]
    public class QuestComponent
    {
        public QuestCheck Check;
        public QuestAction Action;

        public string ID
        {
            get
            {
                return _guid;
            }
        }
        [QuestGUID]
        [SerializeField]
        private string _guid;

        public QuestComponent() { }

        public QuestComponent(QuestCheck check, QuestAction action, string guid)
        {
            Check = check;
            Action = action;
            _guid = guid;
        }

        public void GenID()
        {
            _guid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Copies references to the check and action, not the objects. Reassigning the clone's
        /// Check field leaves the original's untouched.
        /// </summary>
        public QuestComponent Clone()
        {
            return new QuestComponent(Check, Action, ID);
        }
    }
}
