/*
 * Contract for the quest service: completion checks and a stream of completed quest ids, clearing
 * a quest's state by id, and whether any questline is active.
 */
using System;
using UniRx;

namespace Quests
{
    public interface IQuestService : IService, IInitializable, ILateInitializable, IDestroyable
    {
        void ClearQuestState(string id);
        bool IsQuestCompleted(string id);
        IObservable<string> OnQuestCompleted();
        IObservable<bool> OnNoActiveQuestline();
        bool IsActiveQuest();
    }
}
