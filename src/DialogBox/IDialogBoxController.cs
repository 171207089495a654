/*
 * Shows either a reward dialog, with a description and an array of RewardInfo, or a titled message
 * box. Whether a message is showing is exposed as a reactive bool.
 */
using Quests;
using UniRx;

namespace DialogBox
{
    public interface IDialogBoxController : IService
    {
        void ShowRewardDialogBox( string description, RewardInfo[] rewards );
        void ShowMessageBox( string title, string description );
        ReactiveProperty<bool> IsMessageShown { get; }
    }
}
