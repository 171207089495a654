/*
 * Contract for a progress source: a progress count streamed toward a fixed target, plus
 * description updates.
 */
using System;
using UniRx;

namespace Quests
{
    public interface IProgressCheck
    {
        IObservable<string> OnDescriptionChange(string description);
        IObservable<int> OnProgress();
        int GetTargetProgress();
    }
}
