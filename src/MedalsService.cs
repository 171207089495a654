using UniRx;

/// <summary>
/// Medals the gym has earned and how many of each stand on display as decorations; a medal can be
/// displayed only as often as it was earned.
/// </summary>
public class MedalsService : IMedalsService
{
    public ReactiveDictionary<Medal, int> MedalsEarned { get; private set; }
    public ReactiveDictionary<Medal, int> MedalsDisplayed { get; private set; }

    public MedalsService()
    {
        MedalsEarned = new ReactiveDictionary<Medal, int>();
        MedalsDisplayed = new ReactiveDictionary<Medal, int>();
    }

    public bool CanReserverForDisplay(Medal medal)
    {
        return Count(MedalsEarned, medal) > Count(MedalsDisplayed, medal);
    }

    public void ReserveForDisplay(Medal medal)
    {
        MedalsDisplayed[medal] = Count(MedalsDisplayed, medal) + 1;
    }

    public void ReturnFromDisplay(Medal medal)
    {
        MedalsDisplayed[medal] = Count(MedalsDisplayed, medal) - 1;
    }

    private static int Count(ReactiveDictionary<Medal, int> medals, Medal medal)
    {
        int count;
        return medals.TryGetValue(medal, out count) ? count : 0;
    }
}
