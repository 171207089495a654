/*
 * Queues reward dialogs and plain message dialogs and shows them one at a time on a single shared
 * dialog view. Each Show call enqueues an info struct and then tries to display the next entry.
 * Display is skipped while IsMessageShown is true. Clicking accept starts the view's close
 * animation. When the view reports that it has closed, the flag is cleared and the next queued
 * dialog appears. Requests made while a dialog is open therefore wait and are shown in arrival
 * order.
 */
namespace DialogBox
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using UniRx;
    using Quests;

    public partial class DialogBoxController : IDialogBoxController
    {
        /// <summary>
        /// Pending dialogs in arrival order. Reward entries and message entries share one queue
        /// through the IDialogBoxInfo interface.
        /// </summary>
        private readonly Queue<IDialogBoxInfo> _queue;
        private readonly IDialogBoxViewPresenter _viewPresenter;
        private readonly ISoundService _soundService;
        private readonly IVFXService _vfx;

        private struct RewardDialogBoxInfo : IDialogBoxInfo
        {
            public RewardInfo[] Rewards;

            public string Description;
        }

        private struct MessageBoxInfo : IDialogBoxInfo
        {
            public string Title;
            public string Description;
        }

        /// <summary>
        /// Becomes true when a dialog is displayed and false only in the view's close callback.
        /// DisplayNextMessage checks it before showing anything.
        /// </summary>
        public ReactiveProperty<bool> IsMessageShown { get; private set; }

        public DialogBoxController(IDialogBoxViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            // Starts hidden without animation, so no empty box is visible before the first message
            // arrives.
            _viewPresenter.ShowHideImmediately(false);

            _soundService = Singleton<ServiceLocator>.Instance.GetService<ISoundService>();
            _vfx = Singleton<ServiceLocator>.Instance.GetService<IVFXService>();

            _queue = new Queue<IDialogBoxInfo>();
            IsMessageShown = new ReactiveProperty<bool>(false);

            _viewPresenter.OnCloseButtonClicked()
                .Subscribe(_ => 
                {
                    _viewPresenter.ShowHide(false);
                })
                .AddTo(_viewPresenter);

            // The flag is cleared only after the close animation has finished. This keeps the next
            // dialog from starting while the previous one is still animating out.
            _viewPresenter.OnClose()
                .Subscribe(_ => 
                {
                    IsMessageShown.Value = false;
                    DisplayNextMessage();
                })
                .AddTo(_viewPresenter);
        }

        public void ShowRewardDialogBox(
            string description,
            RewardInfo[] rewards)
        {
            // The VFX service lookup may return null, and in that case the confetti is skipped.
            if (_vfx != null)
            {
                _vfx.Play(VFX.RewardConfetti, Vector3.zero);
            }

            // Effects play as soon as a reward is requested, even if its dialog has to wait in the
            // queue behind another one.
            _soundService.PlaySfx("Fanfare");

            _queue.Enqueue(new RewardDialogBoxInfo()
            {
                Rewards = rewards,
                Description = description,
            });
            DisplayNextMessage();
        }

        public void ShowMessageBox(string title, string description)
        {
            _queue.Enqueue(new MessageBoxInfo()
            {
                Description = description,
                Title = title
            });
            DisplayNextMessage();
        }

        /// <summary>
        /// Shows at most one dialog per call. It returns when a dialog is already open or the queue
        /// is empty. An entry of any other IDialogBoxInfo type is dequeued and dropped without
        /// being shown.
        /// </summary>
        private void DisplayNextMessage()
        {
            if (IsMessageShown.Value || _queue.Count == 0)
            {
                return;
            }

            var nextMessage = _queue.Dequeue();

            if (nextMessage is RewardDialogBoxInfo)
            {
                DisplayRewardDialogBox((RewardDialogBoxInfo)nextMessage);
            }
            else if (nextMessage is MessageBoxInfo)
            {
                DisplayMessageBox((MessageBoxInfo)nextMessage);
            }
        }

        /// <summary>
        /// Replaces the content area with a fresh rewards view, using a fixed title, and adds one
        /// display per reward. An empty rewards array shows only the description.
        /// </summary>
        private void DisplayRewardDialogBox(RewardDialogBoxInfo data)
        {
            _viewPresenter.SetTitle("REWARDS");
            var contentView = _viewPresenter.InstantiateRewardsContentView();

            contentView.SetDescription(data.Description);

            foreach (var reward in data.Rewards)
            {
                var rewardsView = contentView.InstantiateRewardDisplayView();
                rewardsView.SetInfo(reward);
            }

            // Marks the box as busy, so later Show calls queue behind this dialog until the close
            // callback runs.
            IsMessageShown.Value = true;
            _viewPresenter.ShowHide(true);
        }

        /// <summary>
        /// Uses the caller's title, unlike reward dialogs, and swaps the content area for a fresh
        /// message view.
        /// </summary>
        private void DisplayMessageBox(MessageBoxInfo data)
        {
            _viewPresenter.SetTitle(data.Title);
            var contentView = _viewPresenter.InstantiateMessageBoxViewPresenter();
            contentView.SetDescription(data.Description);

            IsMessageShown.Value = true;
            _viewPresenter.ShowHide(true);
        }
    }
}
