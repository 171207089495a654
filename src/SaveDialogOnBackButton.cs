/*
 * Turns the back key (Escape) into a save-then-quit flow. A press while the prompt is hidden shows
 * it, pauses game time and starts a cloud save. The prompt then closes by itself after
 * TimeDialogShown seconds. A press while the prompt is shown closes it and marks that the user
 * wants to quit. The app quits once both the save has answered and that close has finished,
 * whichever comes second, and the _saved and _shouldQuit flags shared by the two subscriptions
 * track this.
 */
using System;
using Cloud;
using Newtonsoft.Json;
using Quests;
using static Quests.PlayerTasksService;
using RegularShopWidget;
using UniRx;
using UnityEngine;

public class SaveDialogOnBackButton : MonoBehaviour
{
    /// <summary>
    /// The prompt's active state decides which of the two back-key streams handles a press.
    /// </summary>
    [SerializeField] private GameObject SavePrompt;

    [Header("Settings")]
    [SerializeField] private float TimeDialogShown = 5f;
    
    private CloudLoadSaveService _cloudSaveService;
    private bool _saved;
    private bool _shouldQuit;
    /// <summary>
    /// True while a close animation runs; it stops a second close from starting on top of the
    /// first.
    /// </summary>
    private bool _isDialogClosing;

    private void Start()
    {
        _cloudSaveService = Singleton<ServiceLocator>.Instance.GetService<CloudLoadSaveService>();

        Observable.EveryUpdate()
             .Where(_ => Input.GetKeyDown(KeyCode.Escape))
             .Where(_ => SavePrompt.activeSelf && !_isDialogClosing)
             .Subscribe(_ => {
                 // Quit intent stays off until the close animation ends, so a save that finishes
                 // mid-animation does not quit while the prompt is still on screen.
                 _shouldQuit = false;
                 _isDialogClosing = true;
                 SavePrompt.transform.AnimateClose(() =>
                 {
                     SavePrompt.SetActive(false);
                     _isDialogClosing = false;
                     
                     // The save callback may already have run; in that case _saved is true and the
                     // quit happens here instead.
                     _shouldQuit = true;
                     if (_saved)
                     {
                         Singleton<ServiceLocator>.Instance.AppQuitServices();
                     }
                 });
                 
             })
             .AddTo(gameObject.GetTrash());
        
             Observable.EveryUpdate()
             .Where(_ => Input.GetKeyDown(KeyCode.Escape))
             .Where(_ => !SavePrompt.activeSelf)
             .Subscribe(_ =>
             {
                 SavePrompt.SetActive(true);
                 _shouldQuit = false;
                 SavePrompt.transform.AnimateOpen(() =>
                 {
                     // The timer is unaffected by Time.timeScale, so the pause does not stop it.
                     // It is skipped if a back-key close has already started. This close never
                     // sets _shouldQuit, so a save that ends after it does not quit, and a later
                     // back press opens the prompt and starts a fresh save.
                     Observable
                         .Interval(TimeSpan.FromSeconds(TimeDialogShown), Scheduler.MainThreadIgnoreTimeScale)
                         .Take(1)
                         .Where(__ => !_isDialogClosing)
                         .Subscribe(__ =>
                         {
                             _isDialogClosing = true;
                             SavePrompt.transform.AnimateClose(() =>
                             {
                                 SavePrompt.SetActive(false);
                                 _isDialogClosing = false;
                             });
                         });
                 });

                 var timeController = Singleton<ServiceLocator>.Instance.GetService<ITimeController>();
                 timeController.Pause(true);
                 // Reset for each opening so a save from an earlier prompt cannot count toward
                 // this quit.
                 _saved = false;
                 _cloudSaveService.PersistToServer(false)
                     .Take(1)
                     .ObserveOnMainThread()
                     .Subscribe(__ =>
                     {
                         // Time resumes when the save request ends, saved or refused. The app quits
                         // only if the user already dismissed the prompt with the back key.
                         timeController.Pause(false);
                         _saved = true;
                         if (_shouldQuit)
                         {
                             Singleton<ServiceLocator>.Instance.AppQuitServices();
                         }
                     });
             })
             .AddTo(this);
    }
}
