/*
 * Window view for the daily tasks. It shows or hides its base object, creates task rows under
 * DailyQuestsBase through the Unity service fetched in Awake, and clears rows by destroying the
 * children.
 */
namespace TasksWidget
{
    using MVC;
    using UnityEngine;
    using UnityEngine.UI;

    public class TasksWidgetViewPresenter : MVC.BaseWindowViewPresenter, ITasksWidgetViewPresenter
    {
        [SerializeField]
        private GameObject Base;

        [SerializeField]
        private Transform DailyQuestsBase;

        [SerializeField]
        private Text DailiesResetText;

        [Header("Prefabs"), SerializeField]
        private GameObject QuestItemView ;

        private IUnityService _unityService;

        public void OpenClose(bool open)
        {
            Base.SetActive(open);
        }

        public ITaskItemViewPresenter GetTaskItemView()
        {
            // Depends on Awake having set _unityService.
            return _unityService.InstantiateView<ITaskItemViewPresenter>(QuestItemView , DailyQuestsBase);
        }

        public void ClearTaskItemViews()
        {
            // Unity's Destroy takes effect at the end of the frame. Until then childCount still
            // includes the cleared rows, and new rows added in the same frame sit beside them.
            for (int i = DailyQuestsBase.childCount - 1; i >= 0; --i)
            {
               Destroy(DailyQuestsBase.GetChild(i).gameObject);
            }
        }

        public void SetDailiesResetTime(string time)
        {
            DailiesResetText.text = time;
        }

        private void Awake()
        {
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
        }
    }
}
