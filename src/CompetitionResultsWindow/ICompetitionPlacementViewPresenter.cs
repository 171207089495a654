/*
 * View for one competition placement row: place with its gem reward, display name, regular name
 * and result text, plus a flag marking the player's own row.
 */
using MVC;

namespace CompetitionResultsWindow
{
    public interface ICompetitionPlacementViewPresenter : IBaseViewPresenter
    {
        void SetPlace( int place, int rewardGems );
        void SetDisplayName( string displayName );
        void SetRegularName( string regularName );
        void SetResult( string result );
        void SetOwn( bool own );
    }
}
