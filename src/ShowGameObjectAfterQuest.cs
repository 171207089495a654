/*
 * Activates the target object once any of three conditions holds: the configured quest completes,
 * the player level passes the threshold, or the features matrix reports active. All three
 * subscriptions share one disposable group tied to this object, so the first condition that is met
 * ends all of them.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UniRx;
using Quests;

public class ShowGameObjectAfterQuest : MonoBehaviour
{
    [SerializeField, QuestGUIDCheck]
    string QuestTriggerID;

    [SerializeField]
    int ActivateIfLevelOver;

    [SerializeField]
    FeaturesMatrix Features;

    [SerializeField]
    GameObject Target;

    // Use this for initialization
    void Start()
    {
        var disposables = new CompositeDisposable();
        disposables.AddTo(this);

		Singleton<ServiceLocator>.Instance.GetService<IQuestService>().OnQuestCompleted().Subscribe (id => 
		{
			if (id == QuestTriggerID)
            {
                Target.SetActive(true);
                // Disposing the shared group from inside a callback ends every subscription, so
                // later events are ignored.
                disposables.Dispose();
            }
        }).AddTo(disposables);

        Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>().Level.Subscribe(level =>
        {
            // The comparison is strictly greater, so with ActivateIfLevelOver at 5 the object
            // appears at level 6.
            if (level > ActivateIfLevelOver)
            {
                Target.SetActive(true);
                disposables.Dispose();
            }
        }).AddTo(disposables);

        Features.FirstOrNoChildrenActive().DistinctUntilChanged().Subscribe(active =>
        {
            if (active)
            {
                Target.SetActive(true);
                disposables.Dispose();
            }
        }).AddTo(disposables);
    }
}
