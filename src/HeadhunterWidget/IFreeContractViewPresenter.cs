/*
 * Shows the counts of awarded free contracts for the day, week and month lengths.
 */
using MVC;

namespace HeadhunterWidget
{
    public interface IFreeContractViewPresenter : IBaseViewPresenter
    {
        void UpdateAwardedContracts( int day, int week, int month );
    }
}
