using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Quests
{
    /// <summary>
    /// Runs quest lines: listens to each component's check, runs its action once and saves
    /// completion in the cloud save.
    /// </summary>
    public class QuestService : IQuestService
    {
        public class QuestServiceState
        {
            public ReactiveDictionary<string, bool> QuestsStatus;
            /// <summary>
            /// Per-quest state objects, one per type, kept in a plain dictionary and so not
            /// observed.
            /// </summary>
            public Dictionary<string, List<object>> QuestsState;

            public QuestServiceState()
            {
                QuestsStatus = new ReactiveDictionary<string, bool>();
                QuestsState = new Dictionary<string, List<object>>();
            }
        }

        private QuestsSettings _questsSettings;
        private PlayerCloudData _playerCloudData;
        private string _currentlyExecutingQuestComp;
        private readonly Subject<string> _questCompletionSubject;
        private readonly Dictionary<string, IDisposable> _questDisposables = new Dictionary<string, IDisposable>();

        public QuestService()
        {
            _questCompletionSubject = new Subject<string>();
        }

        public QuestServiceState State
        {
            get
            {
                return _playerCloudData.SaveGame.QuestsState;
            }
        }

        #region IService
        /// <summary>
        /// Only takes the player data; the settings and subscriptions wait for LateInit.
        /// </summary>
        public void Init()
        {
            Cloud.ICloudLoadSaveService cloudLoadSave = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>();
            _playerCloudData = cloudLoadSave.GetPlayerData();
        }

        public void LateInit()
        {
            // Get service references
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();

            // Load quest settings
            _questsSettings = settingsService.Load<QuestsSettings>();

            BuildSettings buildSettings = settingsService.Load<BuildSettings>();
            // With quests switched off in the build settings, nothing is subscribed and no action
            // ever runs.
            if (buildSettings.Quests)
            {
                foreach (Quest quest in _questsSettings.Quests)
                {
                    // Build quest line and init.
                    IEnumerable<QuestComponent> questComponents = quest.GetQuestLine();
                    // The line is enumerated in order, which builds each chained check against the
                    // component before it.
                    foreach (QuestComponent questComponent in questComponents)
                    {
                        SubscribeToQuestComponent(quest, questComponent);
                    }
                }
            }
        }

        /// <summary>
        /// The dictionary is not cleared.
        /// </summary>
        public void Destroy()
        {
            foreach(KeyValuePair<string, IDisposable> pair in _questDisposables)
            {
                pair.Value.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Checks if a quest with a given id is completed
        /// </summary>
        /// <param name="id">Quest id</param>
        /// <returns>Boolean</returns>
        public bool IsQuestCompleted(string id)
        {
            // Unknown ids count as not completed.
            return State.QuestsStatus.ContainsKey(id) && State.QuestsStatus[id];
        }

        /// <summary>
        /// Gets state for a given quest.
        /// </summary>
        /// <typeparam name="TState">State type</typeparam>
        /// <param name="questID">Quest id</param>
        /// <returns>TState</returns>
        public TState GetQuestState<TState>(string questID) where TState : new()
        {
            if (!State.QuestsState.ContainsKey(questID))
            {
                State.QuestsState.Add(questID, new List<object>());
            }

            List<object> questState = State.QuestsState[questID];
            // Exact type match: a subclass of TState is not returned.
            IEnumerable<object> states = questState.Where(state => state.GetType().Equals(typeof(TState)));

            // Check if there is a match for this state type, if there is return it.
            if (states.Count() > 0)
            {
                return (TState)states.First();
            }

            // Create state, add it and also return it.
            TState newState = new TState();
            // Added to the saved list, so later calls get this same instance.
            questState.Add(newState);
            return newState;
        }

        public void ClearQuestState(string id)
        {
            if (State.QuestsState.ContainsKey(id))
            {
                State.QuestsState.Remove(id);
            }
        }

        /// <summary>
        /// Observable that notifies when quests get completed.
        /// </summary>
        /// <returns></returns>
        public IObservable<string> OnQuestCompleted()
        {
            // Emits the id of each component that completes.
            return _questCompletionSubject;
        }

        /// <summary>
        /// Subscribes to a quest component.
        /// </summary>
        /// <param name="quest">Quest that the quest component belongs to.</param>
        /// <param name="questComponent">Quest component to subscribe to.</param>
        private void SubscribeToQuestComponent(Quest quest, QuestComponent questComponent)
        {
            // Check if quest component was already notified once as complete (Maybe through the cloud).
            // If true, skip for performance.
            if (State.QuestsStatus.ContainsKey(questComponent.ID) && State.QuestsStatus[questComponent.ID])
            {
                // There's no need to notify for this quest, it was completed already and saved in the cloud.
                // Currently this is useful for both components and the entire quest, i.e., nasty actions being triggered
                // 100s of times or more.
                return;
            }

            // Listen for changes in the quest component state.
            IDisposable questCompListener = questComponent.Check.OnCheckChanged(questComponent.ID).Subscribe(c => OnQuestCheckChanged(quest, questComponent, c));
            
            // Check if quest component wasn't notified as complete yet (QuestsStatus lacks quest component id or it is false).
            if ((State.QuestsStatus.ContainsKey(questComponent.ID) 
                && !State.QuestsStatus[questComponent.ID])
                || !State.QuestsStatus.ContainsKey(questComponent.ID))
            {
                // Quest component not notifed yet.
                // Keep track of the disposables only until this goes to true, otherwise unsubscribe.
                _questDisposables.Add(questComponent.ID, questCompListener);
            }
            else
            {
                // Quest component notified already, unsubscribe for performance.
                questCompListener.Dispose();
            }
        }

        /// <summary>
        /// Callback for the quest component subscription.
        /// </summary>
        /// <param name="quest">Quest that the quest component belongs to</param>
        /// <param name="questComponent">Quest component that triggered a check change</param>
        /// <param name="check">New completition state</param>
        private void OnQuestCheckChanged(Quest quest, QuestComponent questComponent, bool check)
        {
            // Check hasn't been added yet and check is true.
            if (!State.QuestsStatus.ContainsKey(questComponent.ID))
            {
                // Quest component completed. Execute action.
                if (check)
                {
                    // The action runs before the status is stored, so code it triggers still sees
                    // this component as not complete.
                    OnQuestCompleted(quest, questComponent);
                }

                // Add to completition status dicionary
                State.QuestsStatus.Add(questComponent.ID, check);

                // Notify quest completed.
                if (check)
                {
                    _questCompletionSubject.OnNext(questComponent.ID);
                }
            }
            else if (State.QuestsStatus[questComponent.ID] != check)
            {
                // Ignores changes raised by this component's own running action.
                if (_currentlyExecutingQuestComp != questComponent.ID)
                {
                    // Quest component completed. Execute action.
                    if (check)
                    {
                        OnQuestCompleted(quest, questComponent);
                    }

                    // Update completition status
                    State.QuestsStatus[questComponent.ID] = check;

                    // Notify quest completed.
                    if (check)
                    {
                        _questCompletionSubject.OnNext(questComponent.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Callback for when a quest gets completed.
        /// </summary>
        /// <param name="quest">Quest that the quest component belongs to</param>
        /// <param name="questComponent">Quest component that got completed</param>
        private void OnQuestCompleted(Quest quest, QuestComponent questComponent)
        {
            // Remembered so that re-entrant reports for this id are ignored.
            _currentlyExecutingQuestComp = questComponent.ID;
            ExecuteQuestAction(quest, questComponent);
            Debug.Log("#Quests# QuestComp completed -> " + questComponent.ID);
        }

        /// <summary>
        /// Executes quest component action.
        /// </summary>
        /// <param name="quest">Quest that the quest component belongs to</param>
        /// <param name="questComponent">Quest component to exceute</param>
        private void ExecuteQuestAction(Quest quest, QuestComponent questComponent)
        {
            // An exception here leaves the listener and the status untouched.
            questComponent.Action.Execute(quest);

            // Remove disposable and dispose it since we will not want to listen for updates
            // also there's no need to save the fact that the quest component was complete since
            // the check is saving the completition of the quest component.
            if (_questDisposables.ContainsKey(questComponent.ID))
            {
                IDisposable disposable = _questDisposables[questComponent.ID];
                _questDisposables.Remove(questComponent.ID);
                disposable.Dispose();
            }

            // Cleanup state for this quest component
            if (State.QuestsState.ContainsKey(questComponent.ID))
            {
                State.QuestsState.Remove(questComponent.ID);
            }
        }

        /// <summary>
        /// State if there's any quest component that's not complete.
        /// </summary>
        /// <returns></returns>
        public bool IsActiveQuest()
        {
            // A line with nothing completed or with every component completed does not count as
            // active.
            foreach(Quest quest in _questsSettings.Quests)
            {
                IEnumerable<QuestComponent> questLine = quest.GetQuestLine();
                // If quest has at least one check complete and not all the checks clear, the quest line is active.
                bool hasOneCompleted = questLine.Any(qc => IsQuestCompleted(qc.ID));
                bool isQuestLineCompleted = questLine.All(qc => IsQuestCompleted(qc.ID));
                
                if(hasOneCompleted && !isQuestLineCompleted)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Evaluated on every completion, emitting true when no line is part-way done.
        /// </summary>
        public IObservable<bool> OnNoActiveQuestline()
        {
            return _questCompletionSubject.Select(_ => !IsActiveQuest());
        }
    }
}
