/*
 * Supplies the daily task models for the tasks widget.
 */
namespace TasksWidget
{
    public interface ITasksWidgetRepository
    {
        IPlayerTaskModel[] GetDailies();
    }
}
