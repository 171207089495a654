/*
 * Medal bookkeeping: reactive earned and displayed counts per medal, with calls to check, reserve
 * and return displayed medals.
 */
using UniRx;

public interface IMedalsService : IService
{
    bool CanReserverForDisplay(Medal medal);
    void ReserveForDisplay(Medal medal);
    void ReturnFromDisplay(Medal medal);
    ReactiveDictionary<Medal, int> MedalsEarned
    {
        get;
    }
    ReactiveDictionary<Medal, int> MedalsDisplayed
    {
        get;
    }
}
