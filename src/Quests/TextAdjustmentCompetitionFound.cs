/*
 * Text adjustment that fills the text's {0} placeholder with the index of the first available
 * competition, read from the tournament window controller.
 */
using TournamentWindow;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = ("Quests/TextAdjustment/CompetitionFound"))]
    public class TextAdjustmentCompetitionFound : TextAdjustment
    {
        public override string AdjustText(string text)
        {
            TournamentWindowController tournamentWindowController = Singleton<ServiceLocator>.Instance.GetService<TournamentWindowController>();
            // string.Format leaves text without placeholders unchanged and throws FormatException
            // if the text uses {1} or higher.
            return string.Format(text, tournamentWindowController.GetFirstAvailableCompetitionIndex());
        }
    }
}
