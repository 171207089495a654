/*
 * Wires up the daily tasks window. The window status from the window service drives open and
 * close, and the close button sets that status to false. A countdown label updates at most once a
 * second. The task list is rebuilt when the player's level emits, when dailies reset, and after
 * every claim. A rebuild destroys all rows and creates one per daily from the repository. Each row
 * subscribes to its task's description, progress and completion, and those subscriptions are tied
 * to the row. Top-level subscriptions are tied to the view presenter.
 */
using System;
using UniRx;
using UnityEngine;

namespace TasksWidget
{
    using DialogBox;

    public class TasksWidgetController
    {
        private ReactiveProperty<bool> IsOpen { get; set; }

        private readonly ITasksWidgetViewPresenter _viewPresenter;
        private readonly ITasksWidgetRepository _repository;

        public TasksWidgetController(ITasksWidgetViewPresenter viewPresenter, ITasksWidgetRepository repository)
        {
            _viewPresenter = viewPresenter;
            _repository = repository;

            var tasksService = Singleton<ServiceLocator>.Instance.GetService<Quests.IPlayerTasksService>();

            // A shared property from the window service; setting its Value drives OpenClose
            // through the subscription below.
            IsOpen = Singleton<ServiceLocator>.Instance.GetService<IWindowService>().GetWindowStatus(WindowType.PlayerTasks);
            IsOpen.Subscribe((bool open) => _viewPresenter.OpenClose(open)).AddTo(_viewPresenter);

            _viewPresenter.OnCloseButtonClicked().Subscribe((_) => IsOpen.Value = false).AddTo(_viewPresenter);

            var levelXPService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            // Any level emission rebuilds the whole list.
            levelXPService.Level.Subscribe((_) => ResetDailies()).AddTo(_viewPresenter);

            // ThrottleFirst passes the first value, then drops the rest for one second. A
            // countdown of zero or below clears the label; otherwise it shows "Refresh in " plus
            // the formatted time.
            tasksService.DailyTasksResetCountdown.ThrottleFirst(TimeSpan.FromSeconds(1.0f)).Subscribe(( countdown) =>
            {
                if (countdown <= 0)
                {
                    _viewPresenter.SetDailiesResetTime(string.Empty);
                }
                else
                {
                    var countdowndString = "Refresh in " + TimeUtil.TimeToString((float)countdown, false);
                    _viewPresenter.SetDailiesResetTime(countdowndString);
                }
            }).AddTo(_viewPresenter); ;

            tasksService.OnDailyTasksReseted().Subscribe((_) => ResetDailies()).AddTo(_viewPresenter);
        }

        private void ResetDailies()
        {
            _viewPresenter.ClearTaskItemViews();

            var dailyQuests = _repository.GetDailies();
            foreach (var daily in dailyQuests)
            {
                var itemViewPresenter = _viewPresenter.GetTaskItemView();
                // The target is read once per row. Progress 3 with target 10 gives a 0.3 fill and
                // the text "3/10".
                var target = daily.GetProgressTarget();

                daily.OnDescriptionChange().Subscribe((description) => itemViewPresenter.SetDescription(description)).AddTo(itemViewPresenter);
                daily.OnProgress().Subscribe((progress) =>
                {
                    itemViewPresenter.SetProgress((float)progress / (float)target);
                    itemViewPresenter.SetProgressText(progress + "/" + target);
                }).AddTo(itemViewPresenter);
                itemViewPresenter.SetRewards(daily.GetRewardsInfo());

                // The completion stream starts with the current state. Once the reward is claimed,
                // further values are ignored, so the button stays disabled.
                daily.OnCompleted().Subscribe((completed) =>
                {
                    if (daily.IsRewardClaimed())
                    {
                        return;
                    }

                    itemViewPresenter.SetClaimButtonEnabled(completed);
                }).AddTo(itemViewPresenter);

                // This runs after the completion subscription, so it overrides that subscription's
                // initial enable for a claimed task.
                if (daily.IsRewardClaimed())
                {
                    itemViewPresenter.SetClaimButtonEnabled(false);
                    itemViewPresenter.SetToDone();
                }

                itemViewPresenter.OnClaimButtonClicked().Subscribe((_) =>
                {
                    var dialogBoxController = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
                    // The reward is claimed first because ClaimAward returns the reward info the
                    // dialog shows. The dialog gets an empty title.
                    var reward = daily.ClaimAward();
                    dialogBoxController.ShowRewardDialogBox(string.Empty, reward);
                    // The rebuild destroys this row, which also ends this subscription.
                    ResetDailies();
                }).AddTo(itemViewPresenter);
            }
        }
    }
}
