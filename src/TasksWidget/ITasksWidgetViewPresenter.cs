/*
 * Window contract for the tasks widget: open or close it, get and clear task item views, and show
 * the dailies reset time as text.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace TasksWidget
{
    public interface ITasksWidgetViewPresenter : MVC.IBaseWindowViewPresenter
    {
        void OpenClose(bool open);
        ITaskItemViewPresenter GetTaskItemView();
        void ClearTaskItemViews();

        void SetDailiesResetTime(string time);
    }
}
