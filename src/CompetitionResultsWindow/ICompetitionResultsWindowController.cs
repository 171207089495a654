/*
 * Shows results for a competition type from a list of placements.
 */
using System.Collections.Generic;

namespace CompetitionResultsWindow
{
    public interface ICompetitionResultsWindowController : IService
    {
        void ShowResults( CompetitionType competitionType, List<CompetitionPlacement> placements );
    }
}
