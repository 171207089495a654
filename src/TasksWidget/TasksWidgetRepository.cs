/*
 * Supplies daily task models from the player tasks service. When dailies are unavailable it
 * returns an empty array, so the widget builds no rows.
 */
namespace TasksWidget
{
    using Quests;
    using System.Linq;

    public class TasksWidgetRepository : ITasksWidgetRepository
    {
        public IPlayerTaskModel[] GetDailies()
        {
            var tasks = Singleton<ServiceLocator>.Instance.GetService<IPlayerTasksService>();
            if(!tasks.AreDailiesAvailable())
            {
                return new PlayerTaskModel[0];
            }
            var dailies = tasks.GetDailyTasks();

            return dailies.Select(d => new PlayerTaskModel(d)).ToArray();
        }
    }
}
