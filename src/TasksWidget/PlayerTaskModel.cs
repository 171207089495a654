/*
 * Wraps one PlayerTask for the widget. Description, progress and reward queries go to the task;
 * completion and claim state go to the player tasks service, which is looked up on each call.
 */
namespace TasksWidget
{
    using Quests;
    using UniRx;

    public class PlayerTaskModel : IPlayerTaskModel
    {
        private readonly PlayerTask _task;

        public PlayerTaskModel(PlayerTask task)
        {
            _task = task;
        }

        public RewardInfo[] ClaimAward()
        {
            var tasksService = Singleton<ServiceLocator>.Instance.GetService<IPlayerTasksService>();
            // The order is: award the task, record the claim by ID, then return that task's reward
            // info for the dialog.
            _task.Award();
            tasksService.ClaimRewardFor(_task.ID);
            return GetRewardsInfo();
        }

        public int GetProgressTarget()
        {
            return _task.GetProgressTarget();
        }

        public RewardInfo[] GetRewardsInfo()
        {
            return _task.GetRewardInfo();
        }

        public IObservable<bool> OnCompleted()
        {
            var tasksService = Singleton<ServiceLocator>.Instance.GetService<IPlayerTasksService>();
            // Emits the current completion state first, then true each time the service reports
            // completion for this task's ID. After the initial value it never emits false.
            return tasksService.OnTaskCompleted()
                .Where(id => _task.ID == id)
                .Select(_ => true)
                .StartWith(tasksService.IsTaskCompleted(_task.ID));
        }

        public IObservable<string> OnDescriptionChange()
        {
            return _task.OnDescriptionChange();
        }

        public IObservable<int> OnProgress()
        {
            // The target is read again on each emission.
            return _task.OnProgress().Select(progress =>
            {
                var target = GetProgressTarget();
                // Progress is clamped to the target: 12 with a target of 10 emits 10, so the bar
                // never goes past full.
                if (progress > target)
                {
                    progress = target;
                }
                return progress;
            });
        }

        public bool IsRewardClaimed()
        {
            var tasksService = Singleton<ServiceLocator>.Instance.GetService<IPlayerTasksService>();
            return tasksService.IsRewardClaimFor(_task.ID);
        }
    }
}
