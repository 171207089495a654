/*
 * Tournament window service: open at a competition index, join a competition by name, type and
 * stat, and observe whether a regular and a competition are selected.
 */
using System;
using UniRx;

namespace TournamentWindow
{
    public interface ITournamentWindowController : IService
    {
        void OpenAtCompetition(int index);
        void JoinCompetition(string name, CompetitionType type, StatName stat);
        IObservable<bool> IsRegularSelected { get; }
        IObservable<bool> IsCompetitionSelected { get; }
    }
}
