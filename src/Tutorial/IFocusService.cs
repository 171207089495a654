/*
 * Tutorial focus service. FocusObject targets an object by uri, with optional text, a next-button
 * check id, a storyteller and flags, and Unfocus clears the focus. Quest checks are registered per
 * next id as boolean properties. The target position can be read or set.
 */
using UnityEngine;
using UniRx;

namespace Tutorial
{
    public interface IFocusService : IService
    {
        void FocusObject(string uri,
            string text = "",
            string nextButtonCheckGUID = "",
            bool enableTargetButton = true,
            bool changeOpenWindow = true,
            StorytellerType storyteller = StorytellerType.None,
            bool onlyPickable = false);

        void Unfocus();
        GameObject GetFocusTarget();

        void RegisterQuestCheck(string nextGUID, ReactiveProperty<bool> questCheck);

        Vector3? TutorialTargetPosition { get; set; }

        bool OnlyPickableEventAllowed { get; }

        void OnNextClicked();
    }
}
