/*
 * An immutable snapshot of one competition: its type, stat, a stream of remaining time, the
 * competing regular's name, and a result.
 */
using System;
using UniRx;

namespace TournamentWindow
{
    public class CompetitionModel
    {
        public CompetitionModel(CompetitionType competitionType, StatName statName, IObservable<double> timeRemainingStream, string regularName, int result)
        {
            Type = competitionType;
            Stat = statName;
            RemainingTime = timeRemainingStream;
            RegularName = regularName;
            Result = result;
        }

        public StatName Stat { get; private set; }

        public CompetitionType Type { get; private set; }

        public IObservable<double> RemainingTime { get; private set; }

        /// <summary>
        /// Only null means no regular; an empty name still counts as competing.
        /// </summary>
        public bool HasRegularCompeting { get { return RegularName != null; } }

        public string RegularName { get; private set; }

        public int Result { get; private set; }
    }
}
