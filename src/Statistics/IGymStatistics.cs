/*
 * Gym statistics service: the longest-hired staff member's name and days, two previous days of
 * income through out parameters, and the days it took to ascend.
 */
namespace Statistics
{
    public interface IGymStatistics : IService
    {
        string GetLongestHiredStaffMemberName();
        int GetLongestHiredStaffMemberDaysHired();

        void Get2DaysIncomeHistory(out long previousDay, out long dayBeforePrevious);

        int DaysTookToAscend();
    }
}
