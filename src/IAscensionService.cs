/*
 * Ascension contract: a reactive customer tier, crown-based eligibility, Ascend itself, and
 * per-tier data, stamina and regular limits.
 */
using UniRx;

public interface IAscensionService : IService, IInitializable
{
    ReactiveProperty<int> CustomerTier
    {
        get;
    }
    bool IsStuckUntilAscension();
    AscensionLevelData GetAscensionData(int levelsForward = 0);
    Stamina GetCustomerStamina(int tiersForward = 0);
    bool CanAscend(int currentCrowns);
    void Ascend();
    int GetMaxRegulars();
}
